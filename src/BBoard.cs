using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board model: slots board[x][y] (y = 0 is the bottom row), the items on it, and pushes of a
/// shape slid in from outside an edge.
/// </summary>
public class BBoard {

    public enum BoardDirection { ToTop, ToBottom, ToLeft, ToRight }

    public int boardWidth = 5;
    public int boardHeight = 5;
    public BBoardCell[][] board;
    public List<BBoardItem> items = new List<BBoardItem>();

    // Item roots before each applied push, the latest last.
    List<Dictionary<BBoardItem, (int x, int y)>> history = new List<Dictionary<BBoardItem, (int x, int y)>>();

    public void GenBoard() {
        board = new BBoardCell[boardWidth][];
        for (int x = 0; x < boardWidth; x++) {
            board[x] = new BBoardCell[boardHeight];
            for (int y = 0; y < boardHeight; y++) {
                board[x][y] = new BBoardCell(x, y);
            }
        }
        items = new List<BBoardItem>();
        history.Clear();
    }

    /// <summary>
    /// Items stored in a slot take that slot as their location; then every slot is filled again
    /// from the items' locations.
    /// </summary>
    public void UpdateBoardCells() {
        for (int x = 0; x < boardWidth; x++) {
            for (int y = 0; y < boardHeight; y++) {
                if (board[x][y].item != null) {
                    board[x][y].item.location = new BBoardCell(x, y);
                }
            }
        }
        PlaceItems();
    }

    void PlaceItems() {
        for (int x = 0; x < boardWidth; x++) {
            for (int y = 0; y < boardHeight; y++) {
                board[x][y].item = null;
                board[x][y].coveredBy = null;
            }
        }
        foreach (BBoardItem item in items) {
            if (item.location == null) continue;
            if (Inside(item.location.x, item.location.y)) {
                board[item.location.x][item.location.y].item = item;
            }
            foreach (BBoardCell c in item.cells) {
                int x = item.location.x + c.x;
                int y = item.location.y + c.y;
                if (Inside(x, y)) {
                    board[x][y].coveredBy = item;
                }
            }
        }
    }

    bool Inside(int x, int y) {
        return x >= 0 && y >= 0 && x < boardWidth && y < boardHeight;
    }

    public List<BBoardCell> FindEmptyCells() {
        List<BBoardCell> cells = new List<BBoardCell>();
        for (int x = 0; x < boardWidth; x++) {
            for (int y = 0; y < boardHeight; y++) {
                if (board[x][y].coveredBy == null) {
                    cells.Add(board[x][y]);
                }
            }
        }
        return cells;
    }

    public bool CanItemPlaceToPositionPrecise(BBoardItem item, int x, int y) {
        foreach (BBoardCell c in item.cells) {
            if (!Inside(x + c.x, y + c.y) || board[x + c.x][y + c.y].coveredBy != null) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Logs the rows, top row first: "." is empty, each item has its letter (A for the first
    /// item), upper case on its root and lower case on its other cells.
    /// </summary>
    public void PrintBoard() {
        for (int y = boardHeight - 1; y >= 0; y--) {
            char[] row = new char[boardWidth];
            for (int x = 0; x < boardWidth; x++) {
                BBoardCell slot = board[x][y];
                int i = items.IndexOf(slot.coveredBy);
                if (i < 0) {
                    row[x] = '.';
                } else {
                    char mark = (char)('A' + i % 26);
                    row[x] = slot.item == slot.coveredBy ? mark : char.ToLower(mark);
                }
            }
            Debug.Log(new string(row));
        }
    }

    public int GetMoveStepWhenPushItemShape(BBoardItem item, BoardDirection dir, int index) {
        return Push(item, dir, index, true);
    }

    public void PushItemShape(BBoardItem item, BoardDirection dir, int index, bool testOnly) {
        Push(item, dir, index, testOnly);
    }

    /// <summary>
    /// Pushes a straight shape width lanes wide from lane startIndex; returns how many of its lanes
    /// it could not enter (0: the push goes through).
    /// </summary>
    public int PushItemLengthFromOutside(int width, BoardDirection dir, int startIndex, bool testOnly) {
        bool alongRows = dir == BoardDirection.ToRight || dir == BoardDirection.ToLeft;
        int laneCount = alongRows ? boardHeight : boardWidth;
        StepOf(dir, out int dx, out int dy);
        Dictionary<BBoardItem, (int x, int y)> pos = CurrentRoots();
        BBoardItem single = new BBoardItem(new BBoardCell[] { new BBoardCell(0, 0) });

        int blocked = 0;
        for (int i = 0; i < width; i++) {
            int lane = startIndex + i;
            if (lane < 0 || lane >= laneCount || ItemsPushed(ShapeOutside(single, dir, lane), dx, dy, pos) == null) {
                blocked++;
            }
        }
        Push(StraightShape(width, dir), dir, startIndex, testOnly);
        return blocked;
    }

    /// <summary>
    /// The straight shape width lanes wide that PushItemLengthFromOutside pushes in dir.
    /// </summary>
    public static BBoardItem StraightShape(int width, BoardDirection dir) {
        bool alongRows = dir == BoardDirection.ToRight || dir == BoardDirection.ToLeft;
        BBoardCell[] cells = new BBoardCell[width];
        for (int i = 0; i < width; i++) {
            cells[i] = alongRows ? new BBoardCell(0, i) : new BBoardCell(i, 0);
        }
        return new BBoardItem(cells);
    }

    /// <summary>
    /// Puts the items back where they were before the last applied push.
    /// </summary>
    public void MoveBackOneStep() {
        if (history.Count == 0) return;
        Dictionary<BBoardItem, (int x, int y)> before = history[history.Count - 1];
        history.RemoveAt(history.Count - 1);
        ApplyRoots(before, CurrentRoots());
    }

    // The one push rule; returns the cells the shape moved.
    int Push(BBoardItem shape, BoardDirection dir, int index, bool testOnly) {
        StepOf(dir, out int dx, out int dy);
        Dictionary<BBoardItem, (int x, int y)> pos = CurrentRoots();
        Dictionary<BBoardItem, (int x, int y)> before = new Dictionary<BBoardItem, (int x, int y)>(pos);
        List<(int x, int y)> cells = ShapeOutside(shape, dir, index);

        int steps = 0;
        while (true) {
            bool frontAtEdge = false;
            foreach (var c in cells) {
                int nx = c.x + dx, ny = c.y + dy;
                if ((dx > 0 && nx >= boardWidth) || (dx < 0 && nx < 0) || (dy > 0 && ny >= boardHeight) || (dy < 0 && ny < 0)) {
                    frontAtEdge = true;
                }
            }
            if (frontAtEdge) break;

            HashSet<BBoardItem> moving = ItemsPushed(cells, dx, dy, pos);
            if (moving == null) break;
            foreach (BBoardItem item in moving) {
                pos[item] = (pos[item].x + dx, pos[item].y + dy);
            }
            for (int i = 0; i < cells.Count; i++) {
                cells[i] = (cells[i].x + dx, cells[i].y + dy);
            }
            steps++;
        }

        if (!testOnly && steps > 0) {
            history.Add(before);
            ApplyRoots(pos, before);
        }
        return steps;
    }

    // The items that cells moving one step would push, following the chain; null when one of
    // them would leave the board.
    HashSet<BBoardItem> ItemsPushed(List<(int x, int y)> cells, int dx, int dy, Dictionary<BBoardItem, (int x, int y)> pos) {
        BBoardItem[,] grid = new BBoardItem[boardWidth, boardHeight];
        foreach (var kv in pos) {
            foreach (BBoardCell c in kv.Key.cells) {
                if (Inside(kv.Value.x + c.x, kv.Value.y + c.y)) {
                    grid[kv.Value.x + c.x, kv.Value.y + c.y] = kv.Key;
                }
            }
        }

        HashSet<BBoardItem> moving = new HashSet<BBoardItem>();
        Queue<(int x, int y)> entered = new Queue<(int x, int y)>();
        foreach (var c in cells) {
            entered.Enqueue((c.x + dx, c.y + dy));
        }
        while (entered.Count > 0) {
            var c = entered.Dequeue();
            if (!Inside(c.x, c.y)) continue;
            BBoardItem item = grid[c.x, c.y];
            if (item == null || moving.Contains(item)) continue;
            moving.Add(item);
            foreach (BBoardCell ic in item.cells) {
                int nx = pos[item].x + ic.x + dx, ny = pos[item].y + ic.y + dy;
                if (!Inside(nx, ny)) return null;
                entered.Enqueue((nx, ny));
            }
        }
        return moving;
    }

    // The shape's cells just outside the edge it enters from, its lanes starting at index.
    List<(int x, int y)> ShapeOutside(BBoardItem shape, BoardDirection dir, int index) {
        int minX = int.MaxValue, maxX = int.MinValue, minY = int.MaxValue, maxY = int.MinValue;
        foreach (BBoardCell c in shape.cells) {
            minX = Mathf.Min(minX, c.x); maxX = Mathf.Max(maxX, c.x);
            minY = Mathf.Min(minY, c.y); maxY = Mathf.Max(maxY, c.y);
        }
        List<(int x, int y)> cells = new List<(int x, int y)>();
        foreach (BBoardCell c in shape.cells) {
            if (dir == BoardDirection.ToRight) {
                cells.Add((c.x - maxX - 1, index + c.y - minY));
            } else if (dir == BoardDirection.ToLeft) {
                cells.Add((boardWidth + c.x - minX, index + c.y - minY));
            } else if (dir == BoardDirection.ToTop) {
                cells.Add((index + c.x - minX, c.y - maxY - 1));
            } else {
                cells.Add((index + c.x - minX, boardHeight + c.y - minY));
            }
        }
        return cells;
    }

    public static void StepOf(BoardDirection dir, out int dx, out int dy) {
        dx = dir == BoardDirection.ToRight ? 1 : dir == BoardDirection.ToLeft ? -1 : 0;
        dy = dir == BoardDirection.ToTop ? 1 : dir == BoardDirection.ToBottom ? -1 : 0;
    }

    Dictionary<BBoardItem, (int x, int y)> CurrentRoots() {
        Dictionary<BBoardItem, (int x, int y)> pos = new Dictionary<BBoardItem, (int x, int y)>();
        foreach (BBoardItem item in items) {
            if (item.location != null) {
                pos[item] = (item.location.x, item.location.y);
            }
        }
        return pos;
    }

    // Moves the items to the given roots and posts ItemPositionMoveTo for each that moved.
    void ApplyRoots(Dictionary<BBoardItem, (int x, int y)> pos, Dictionary<BBoardItem, (int x, int y)> old) {
        foreach (var kv in pos) {
            kv.Key.location = new BBoardCell(kv.Value.x, kv.Value.y);
        }
        PlaceItems();
        for (int i = 0; i < items.Count; i++) {
            if (pos.TryGetValue(items[i], out var p) && old.TryGetValue(items[i], out var o) && p != o) {
                Hashtable data = new Hashtable();
                data["itemID"] = 100 + i;
                data["x"] = p.x;
                data["y"] = p.y;
                NotificationCenter.DefaultCenter.PostNotification(null, "ItemPositionMoveTo", data);
            }
        }
    }

    /// <summary>
    /// BTest's items: a 2 wide piece at the bottom left, a 2 tall piece and a single cell.
    /// </summary>
    public void TestAddItem() {
        AddTestItem(0, 0, new BBoardCell(0, 0), new BBoardCell(1, 0));
        AddTestItem(3, 2, new BBoardCell(0, 0), new BBoardCell(0, 1));
        AddTestItem(1, 3, new BBoardCell(0, 0));
        UpdateBoardCells();
    }

    void AddTestItem(int x, int y, params BBoardCell[] cells) {
        BBoardItem item = new BBoardItem(cells);
        board[x][y].item = item;
        items.Add(item);
    }

    /// <summary>
    /// Pushes a single cell from each side, then steps back each push, printing the board each time.
    /// </summary>
    public void TestPush() {
        BoardDirection[] dirs = { BoardDirection.ToRight, BoardDirection.ToTop, BoardDirection.ToLeft, BoardDirection.ToBottom };
        int[] lanes = { 0, 3, 2, 1 };
        for (int i = 0; i < dirs.Length; i++) {
            BBoardItem shape = new BBoardItem(new BBoardCell[] { new BBoardCell(0, 0) });
            int steps = GetMoveStepWhenPushItemShape(shape, dirs[i], lanes[i]);
            PushItemShape(shape, dirs[i], lanes[i], false);
            Debug.Log("push " + dirs[i] + " at " + lanes[i] + ", moved " + steps);
            PrintBoard();
        }
        for (int i = 0; i < dirs.Length; i++) {
            MoveBackOneStep();
            Debug.Log("step back");
            PrintBoard();
        }
    }
}
