/*
 * Turns a text map from the "lv" resource into board items, and can also generate a random board.
 * GetOneLevel reads the first JSON entry's "map" string, strips spaces, and works out the row
 * width from the first line. For each item number n it finds the root cell "c<n>" and every "o<n>"
 * cell, converting character offsets to grid coordinates with y counted from the bottom.
 * GenNewStyle places random small items on an empty square board, then applies random pushes from
 * the board edges until enough succeed or 100 attempts pass.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;


public class BSimpleLevelInfo {

    public int chessboardWH;
    public List<BBoardItem> chessboardItems;

    public void GetOneLevel()
    {
        TextAsset textAsset = Resources.Load<TextAsset>("lv");

        object jsonStr = MiniJSON.Json.Deserialize(textAsset.text.Trim());
        // The JSON must be an array whose first element is an object with a string "map"; any
        // other shape makes these casts throw.
        Dictionary<string, object> firstLevel = (Dictionary<string, object>)((List<object>)jsonStr)[0];
        string levelMap = (string)firstLevel["map"];
        levelMap = levelMap.Replace(" ", string.Empty);
        // This is a single pass, so three newlines in a row still leave a blank line.
        levelMap = levelMap.Replace("\n\n", "\n");

        int nowCharIndex = 1;
        int itemWidth = 3;
        // The width is the number of 3-character cells on the first line, and it is also used as
        // the board height.
        int eachWidthCount = levelMap.IndexOf("\n") / itemWidth;
        int eachLineCharNum = itemWidth * eachWidthCount + 2 + 3;
        Debug.Log("text length is " + levelMap.Length);

        int newLineIndex = levelMap.IndexOf("\n");
        int nextLineIndex = levelMap.IndexOf("\n",newLineIndex + 2);
       // The line length, newline included, is the distance between the first two newlines. For
       // example, 4 cells give 12 characters, newlines at 12 and 25, and a line length of 13.
       eachLineCharNum = nextLineIndex - newLineIndex;
        bool hasLetter = true;
        List<BBoardItem> allItems = new List<BBoardItem>();

        // Items are numbered 1, 2, 3, …, and scanning stops at the first number with no "c"
        // marker, so a gap in the numbering drops every later item.
        while (hasLetter)
        {
            string nowStr = "c" + nowCharIndex;
            string nowObjStr = "o" + nowCharIndex;
            int rootIndex = IndexOfMarker(levelMap, nowStr, 0);
            if (rootIndex >= 0)//check has item
            {
                hasLetter = true;
                List<Vector3> vList = new List<Vector3>();

                // The column is the offset within the line divided by the cell width, and the row
                // is flipped. With width 4 and line length 13, offset 29 gives x = (29 % 13)/3 = 1
                // and y = 4 − 29/13 − 1 = 1.
                int rootX = (rootIndex % eachLineCharNum) / itemWidth;
                int rootY = (eachWidthCount - rootIndex / (eachLineCharNum) - 1);
                vList.Add(new Vector3(rootX, rootY, 0));

                int compareIndex = 0;

                while (true)
                {
                    compareIndex = IndexOfMarker(levelMap, nowObjStr, compareIndex);
                    if (compareIndex == -1)
                        break;
                    int x = (compareIndex % eachLineCharNum) / itemWidth;
                    int y = (eachWidthCount - compareIndex / (eachLineCharNum) - 1);
                    vList.Add(new Vector3(x, y, 0));
                    // Searching resumes after the match, so each "o<n>" cell is added once.
                    compareIndex += nowObjStr.Length;
                }

                if (vList.Count > 0)
                {
                    BBoardItem item = BBoardItem.ConvertVectsAbsolutePositionToItem(vList);
                    allItems.Add(item);
                    Debug.Log("successfully get the item.");
                }

            }
            else
            {
                hasLetter = false;//no more item 
            }
            nowCharIndex++;
        }


        chessboardWH = eachWidthCount;
        chessboardItems = allItems;

        Debug.Log("lv1 " + levelMap);
    }

    /// <summary>
    /// Where a marker stands in the map from the given index, or -1. A marker followed by another
    /// digit belongs to a higher item ("c1" in "c12"), so it is skipped.
    /// </summary>
    static int IndexOfMarker(string map, string marker, int from)
    {
        Match match = new Regex(marker + "(?!\\d)").Match(map, from);
        return match.Success ? match.Index : -1;
    }

    /// <summary>
    /// The argument is not read. The result is one of three new shapes chosen uniformly: a single
    /// cell, a vertical pair or a horizontal pair, since the integer upper bound of Random.Range is
    /// exclusive.
    /// </summary>
    public BBoardItem GetNewItem(int wh)
    {
        List<BBoardItem> allItems = new List<BBoardItem>();

        List<BBoardCell> singleCells = new List<BBoardCell>();
        singleCells.Add(new BBoardCell(0, 0));
        BBoardItem singleItem = new BBoardItem(singleCells.ToArray());
        allItems.Add(singleItem);

        List<BBoardCell> verticalCells = new List<BBoardCell>();
        verticalCells.Add(new BBoardCell(0, 0));
        verticalCells.Add(new BBoardCell(0, 1));
        BBoardItem verticalItem = new BBoardItem(verticalCells.ToArray());
        allItems.Add(verticalItem);

        List<BBoardCell> horizontalCells = new List<BBoardCell>();
        horizontalCells.Add(new BBoardCell(0, 0));
        horizontalCells.Add(new BBoardCell(1, 0));
        BBoardItem horizontalItem = new BBoardItem(horizontalCells.ToArray());
        allItems.Add(horizontalItem);

        return allItems[Random.Range(0, allItems.Count)];

    }

    public void GenNewStyle(int wh)
    {

        BBoard board = new BBoard();
        board.boardWidth = wh;
        board.boardHeight = wh;
        board.GenBoard();

        // pushCount is 3–5 and putCount is 4–5, because the upper bounds are exclusive.
        int pushCount = Random.Range(3, 6);
        int putCount = Random.Range(4, 6);
        for (int i = 0; i < putCount; i++)
        {
            BBoardItem item = GetNewItem(wh);
            List<BBoardCell> emptyCells = board.FindEmptyCells();
            // Empty cells are shuffled so each item takes the first random cell where it fits
            // precisely. If no cell fits, the item is skipped and the board is printed.
            emptyCells = ROHelper.Shuffle(emptyCells);
            bool foundPlace = false;
            for (int j = 0; j < emptyCells.Count; j++)
            {
                BBoardCell cell = emptyCells[j];
                if (board.CanItemPlaceToPositionPrecise(item, cell.x, cell.y))
                {
                    board.board[cell.x][cell.y].item = item;
                    item.location = new BBoardCell(cell.x, cell.y);
                    board.items.Add(item);
                    board.UpdateBoardCells();
                    foundPlace = true;
                    break;
                }
            }

            if (!foundPlace)
            {
                Debug.Log("-----the board is like this");
                        board.PrintBoard();
                Debug.Log("----------");
            }
        }
        Debug.Log("-----we have generate a board like this -------");
        board.PrintBoard();
        Debug.Log("----------");

        int round = 0;
        for (int i = 0; i < pushCount; i++)
        {
            // The push width is 1 to wh, and the direction is 0–3, where 3 keeps the ToRight
            // default.
            int width = Random.Range(1, wh + 1);
            int dirIndex = Random.Range(0, 4);
            BBoard.BoardDirection dir = BBoard.BoardDirection.ToRight;
            if (dirIndex == 0)
            {
                dir = BBoard.BoardDirection.ToBottom;
            }
            else if (dirIndex == 1)
            {
                dir = BBoard.BoardDirection.ToTop;
            }
            else if (dirIndex == 2)
            {
                dir = BBoard.BoardDirection.ToLeft;
            }
            int startIndex = UnityEngine.Random.Range(0, wh);
            // This centres the push span on a random index and clamps it inside the board. With wh
            // 5, width 3 and start 4: 4 − 1 = 3, min(3, 2) = 2, max(0, 2) = 2.
            startIndex = Mathf.Max(0, Mathf.Min(startIndex - (width - 1) / 2, wh - width));

            // The call with true returns a count. Only when that count is zero is the push
            // repeated with false and the board printed; otherwise i is decremented so the step is
            // retried.
            int notNullCount = board.PushItemLengthFromOutside(width, dir, startIndex, true);
            if (notNullCount == 0)
            {
                string tip = string.Format("----step {0},width is {1},dir index {2},startIndex is {3}-------", i,
                    width, dirIndex, startIndex);
                Debug.Log(tip);
                Debug.Log("After the process.");

                board.PushItemLengthFromOutside(width, dir, startIndex, false);
                board.PrintBoard();
                Debug.Log("----------");
            }
            else
            {
                Debug.Log("trying failed. We should retry");
                i--;
            }

            round++;
            // Retries have no other limit, so the round cap ends the loop after 100 attempts
            // whether or not pushCount pushes succeeded.
            if (round >= 100)
            {
                break;
            }


        }

        Debug.Log("after that,we got the map like this.");
        board.PrintBoard();
        Debug.Log("----------");
    }
}
