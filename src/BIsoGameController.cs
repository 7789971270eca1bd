/*
 * Runs a 2D push puzzle. Start builds a BBoard, seeds three blocks, rings the board with arrow
 * markers and creates the first placer. While the mouse is held, Update snaps the placer to the
 * nearest marker. Releasing over a marker starts PushGrabBox, which asks the board how far a
 * one-cell item travels, tweens the placer there with DOTween, commits the push and makes the next
 * placer from grabBoxWidthSequence. canPlaceBoard blocks input during these tweens and during
 * block moves reported by ItemPositionMoveTo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BIsoGameController : MonoBehaviour {

    /// <summary>
    /// Sprites of the seeded blocks, in creation order; ItemPositionMoveTo indexes this list.
    /// </summary>
    public List<Transform> testboxes;
    public List<int> grabBoxWidthSequence;

    public Transform currentGrabbingBox;
    /// <summary>
    /// Index into grabBoxWidthSequence for the current placer; it wraps to 0 after the last entry.
    /// </summary>
    int currentGrabbingBoxIndex;

    public Camera gameCam;
    public tk2dSlicedSprite boardBg;
    public tk2dSlicedSprite boardBgBottom;
    BBoard board;
    public List<Transform> arrowsBoxes;
    public Transform arrowPrefab;

    public bool canPlaceBoard;

    public Transform placerBlockPrefab;
    public Transform inplaceBoxPrefab;

    /// <summary>
    /// World size of one board cell, set by CalculatePlacesToPlace and 1 until then.
    /// </summary>
    float singleW = 1;
    float singleH = 1;

    void Start () {
        int[] widths = { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 };
        grabBoxWidthSequence = new List<int>(widths);
        testboxes = new List<Transform>();
        board = new BBoard();
        // TestBoard runs before CalculatePlacesToPlace, so block placement computes cell sizes
        // itself instead of using singleW. The placer must exist before UpdateGrabbingBox resizes
        // it.
        board.GenBoard();
        TestBoard();

        NotificationCenter.DefaultCenter.AddObserver(this, "ItemPositionMoveTo");
        CreateNewPlacerBlock();
        CalculatePlacesToPlace();
        canPlaceBoard = true;
        UpdateGrabbingBox();
    }

    public void CreateNewPlacerBlock() {
        currentGrabbingBox = Instantiate(placerBlockPrefab, Vector3.zero, Quaternion.identity);
        currentGrabbingBox.parent = transform;
    }

    public void CalculatePlacesToPlace() {
        Bounds BgBounds = boardBg.GetComponent<Renderer>().bounds;
        // Cell size comes from boardBg on x and y, because the board lies in the x-y plane.
        singleW = BgBounds.extents.x*2 / board.boardWidth;
        singleH = BgBounds.extents.y*2 / board.boardHeight;

        arrowsBoxes = new List<Transform>();
        Bounds boardBottomBounds = boardBgBottom.GetComponent<Renderer>().bounds;
        // Walks a grid one cell larger on every side and keeps only the border ring minus its four
        // corners. A 5 by 5 board gives 49 - 25 - 4 = 20 markers, placed from boardBgBottom's
        // minimum corner.
        for (int i = 0; i < board.boardWidth+2; i++) {
            for (int k = 0; k < board.boardHeight+2; k++) {
                if( (i==0 && k==0) ||
                    (i==0 && k==board.boardHeight+1) ||
                    (i==board.boardWidth+1 && k==0) ||
                    (i==board.boardWidth+1 && k==board.boardHeight+1) ) {
                    continue;
                }

                if (i == 0 || k == 0 || i == board.boardWidth+1 || k == board.boardHeight+1) {
                    Debug.Log("i is " + i+" k is "+k);
                    Vector3 pos = new Vector3(boardBottomBounds.min.x + singleW * i + singleW/2, boardBottomBounds.min.y + singleH * k + singleH/2, 0);
                    Transform arrow = Instantiate(arrowPrefab, pos, Quaternion.identity);
                    arrow.parent = boardBgBottom.transform;
                    arrowsBoxes.Add(arrow);

                    BArrowBox arrowBox = arrow.GetComponent<BArrowBox>();
                    // Each marker pushes inward from its side: the left column pushes right along
                    // row k - 1, the right column pushes left, the bottom row pushes up along
                    // column i - 1 and the top row pushes down.
                    if (i==0) {
                        arrowBox.direction = BBoard.BoardDirection.ToRight;
                        arrowBox.index = k - 1;
                    } else if (i == board.boardWidth+1) {
                        arrowBox.direction = BBoard.BoardDirection.ToLeft;
                        arrowBox.index = k - 1;
                    } else if (k == 0) {
                        arrowBox.direction = BBoard.BoardDirection.ToTop;
                        arrowBox.index = i - 1;
                    } else if (k == board.boardHeight+1) {
                        arrowBox.direction = BBoard.BoardDirection.ToBottom;
                        arrowBox.index = i - 1;
                    }
                }
            }
        }
    }

    public void TestBoard() {
        CreateAndPlaceNewBlock(2, 1, 0, 0);
        CreateAndPlaceNewBlock(3, 1, 1, 1);
        CreateAndPlaceNewBlock(1, 2, 3, 3);
        board.PrintBoard();
    }

    /// <summary>
    /// Shape cells are offsets from 0 to w-1 by 0 to h-1 from the anchor cell (x, y), where the
    /// item is stored, and the board cells are refreshed after it is added. The sprite is 240 units
    /// per cell.
    /// </summary>
    public void CreateAndPlaceNewBlock(int w, int h, int x, int y) {
        List<BBoardCell> cells = new List<BBoardCell>();
        for (int i = 0; i < w; i++) {
            for (int k = 0; k < h; k++) {
                cells.Add(new BBoardCell(i, k));
            }
        }

        BBoardItem item = new BBoardItem(cells.ToArray());
        board.board[x][y].item = item;
        board.items.Add(item);
        board.UpdateBoardCells();

        Transform block = Instantiate(inplaceBoxPrefab);
        block.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(240*w, 240*h);
        block.parent = transform;
        // Positioned at the anchor cell's lower-left corner, not at its centre.
        Vector3 pos = ConvertBoardPositionToWorld(x, y);
        block.position = pos;
        testboxes.Add(block);
    }

    /// <summary>
    /// Scripted run of three one-cell pushes right along row 0 and one push up along column 4, then
    /// four undo steps, printing the board after each with 2 second pauses.
    /// </summary>
    IEnumerator IETestSubmit() {
        yield return new WaitForSeconds(2f);
        {
            List<BBoardCell> cells = new List<BBoardCell>();
            cells.Add(new BBoardCell(0,0));
            BBoardItem item =new BBoardItem(cells.ToArray());
            board.PushItemShape(item, BBoard.BoardDirection.ToRight, 0, false);
        }
        Debug.Log("PUSHING 1");
        board.PrintBoard();
        yield return new WaitForSeconds(2f);
        {
            List<BBoardCell> cells = new List<BBoardCell>();
            cells.Add(new BBoardCell(0, 0));
            BBoardItem item = new BBoardItem(cells.ToArray());
            board.PushItemShape(item, BBoard.BoardDirection.ToRight, 0, false);
        }
        Debug.Log("PUSHING 1");
        board.PrintBoard();
        yield return new WaitForSeconds(2f);
        {
            List<BBoardCell> cells = new List<BBoardCell>();
            cells.Add(new BBoardCell(0, 0));
            BBoardItem item = new BBoardItem(cells.ToArray());
            board.PushItemShape(item, BBoard.BoardDirection.ToRight, 0, false);
        }
        Debug.Log("PUSHING 1");
        board.PrintBoard();
        yield return new WaitForSeconds(2f);
        {
            List<BBoardCell> cells = new List<BBoardCell>();
            cells.Add(new BBoardCell(0, 0));
            BBoardItem item = new BBoardItem(cells.ToArray());
            board.PushItemShape(item, BBoard.BoardDirection.ToTop, 4, false);
        }

        Debug.Log("PUSHING 1");
        board.PrintBoard();
        yield return new WaitForSeconds(2f);
        board.MoveBackOneStep();
        board.PrintBoard();
        yield return new WaitForSeconds(2f);
        board.MoveBackOneStep();
        board.PrintBoard();
        yield return new WaitForSeconds(2f);
        board.MoveBackOneStep();
        board.PrintBoard();
        yield return new WaitForSeconds(2f);
        board.MoveBackOneStep();
        board.PrintBoard();
        yield return new WaitForSeconds(2f);
    }

    void Update () {
        if (currentGrabbingBox != null && Input.GetMouseButton(0) && canPlaceBoard) {
            Vector3 pos = gameCam.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 0;

            // Starting at 999 lets any marker win the first comparison. With no markers,
            // closestArrow stays null and the 2 unit check skips the snap.
            float minDis = 999;
            Transform closestArrow = null;
            for (int i = 0; i < arrowsBoxes.Count; i++) {
                Transform arrow = arrowsBoxes[i];
                Vector3 arrowPos = arrow.position;
                arrowPos.z = 0;
                float dis = Vector3.Distance(pos, arrowPos);

                if ( dis < minDis) {
                    minDis = dis;
                    closestArrow = arrow;
                }
            }

            if (minDis < 2) {
                BArrowBox closestArrowBox = closestArrow.GetComponent<BArrowBox>();
                if (closestArrowBox.direction == BBoard.BoardDirection.ToRight ||
                    closestArrowBox.direction == BBoard.BoardDirection.ToLeft) {
                    // A placer that would run past the side's far end is moved to the last index
                    // it fits at, side length minus width; width 2 at index 4 on a side 5 cells
                    // long becomes index 3.
                    if (closestArrowBox.index + grabBoxWidthSequence[currentGrabbingBoxIndex] > board.boardHeight) {
                        closestArrowBox = FindGrabBoxArrowTransform(closestArrowBox.direction, board.boardHeight - grabBoxWidthSequence[currentGrabbingBoxIndex]);
                    }
                } else {
                    if (closestArrowBox.index + grabBoxWidthSequence[currentGrabbingBoxIndex] > board.boardWidth) {
                        closestArrowBox = FindGrabBoxArrowTransform(closestArrowBox.direction, board.boardWidth - grabBoxWidthSequence[currentGrabbingBoxIndex]);
                    }
                }

                Vector3 rootPos = closestArrowBox.transform.position;
                Vector3 movePos = rootPos;

                if (closestArrowBox.direction == BBoard.BoardDirection.ToRight ||
                    closestArrowBox.direction == BBoard.BoardDirection.ToLeft) {
                    // Side markers turn the placer 90 degrees. Adding width times half a cell and
                    // subtracting half a cell lines its first cell up with the marker: width 1
                    // adds nothing, and width 2 shifts it half a cell along the side.
                    currentGrabbingBox.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    movePos.y -= singleH / 2;
                    movePos.y += singleH * grabBoxWidthSequence[currentGrabbingBoxIndex] / 2;

                } else {
                    currentGrabbingBox.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    movePos.x -= singleW / 2;
                    movePos.x += singleW * grabBoxWidthSequence[currentGrabbingBoxIndex]/2;
                }

                currentGrabbingBox.position = movePos;
            }
        }

        if (currentGrabbingBox != null && Input.GetMouseButtonUp(0) && canPlaceBoard) {
            Vector3 pos = gameCam.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 0;
            for (int i = 0; i < arrowsBoxes.Count; i++) {
                Transform arrow = arrowsBoxes[i];
                BArrowBox arrowBox = arrow.GetComponent<BArrowBox>();
                Bounds arrowBounds = arrow.GetComponent<Renderer>().bounds;
                Rect arrowRect = ROHelper.Rect(arrowBounds);
                // A push starts only when the pointer lies inside a marker's rectangle; a release
                // elsewhere leaves the placer where it is.
                if (arrowRect.Contains(pos)) {
                    StartCoroutine(PushGrabBox(arrowBox.direction, arrowBox.index));
                } 
            }
        }
    }

    public IEnumerator PushGrabBox(BBoard.BoardDirection dir, int index) {
        // StartCoroutine runs this up to the first yield at once, so input is blocked in the same
        // frame as the release.
        canPlaceBoard = false;
        List<BBoardCell> cells = new List<BBoardCell>();
        cells.Add(new BBoardCell(0, 0));
        BBoardItem item = new BBoardItem(cells.ToArray());
        // The board is asked for the travel distance before anything changes, and the real push is
        // made only after the tween.
        int step = board.GetMoveStepWhenPushItemShape(item, dir, index);
        Debug.Log("step is " + step);

        Vector3 pos = currentGrabbingBox.position;
        if (dir == BBoard.BoardDirection.ToRight) {
            // Travel is steps times cell size, so 3 steps right with cells 1.5 wide moves x by
            // 4.5.
            pos.x += step * singleW;
        } else if (dir == BBoard.BoardDirection.ToLeft) {
            pos.x -= step * singleW;
        } else if (dir == BBoard.BoardDirection.ToTop) {
            pos.y += step * singleH;
        } else if (dir == BBoard.BoardDirection.ToBottom) {
            pos.y -= step * singleH;
        }
        Transform tempGrabbingBox = currentGrabbingBox;
        // Clearing currentGrabbingBox stops Update from moving this placer during its tween, while
        // the local variable keeps it for the fade.
        currentGrabbingBox = null;
        yield return tempGrabbingBox.DOMove(pos, 0.3f).WaitForCompletion();

        // The used placer block fades out and goes; CreateNewPlacerBlock makes the next one.
        tempGrabbingBox.GetComponent<tk2dSlicedSprite>().DOFade(0, 0.2f).OnComplete(() => Destroy(tempGrabbingBox.gameObject));
        board.PushItemShape(item, dir, index, false);

        // update grabbingbox width
        currentGrabbingBoxIndex ++;
        if (currentGrabbingBoxIndex >= grabBoxWidthSequence.Count) {
            currentGrabbingBoxIndex = 0;
        }
        CreateNewPlacerBlock();
        UpdateGrabbingBox();
        yield return new WaitForSeconds(0.3f);
        canPlaceBoard = true;
    }

    /// <summary>
    /// Linear search for the marker with this direction and index; it returns null if none matches.
    /// </summary>
    BArrowBox FindGrabBoxArrowTransform(BBoard.BoardDirection dir, int index) {
        for (int i = 0; i < arrowsBoxes.Count; i++) {
            Transform arrow = arrowsBoxes[i];
            BArrowBox arrowBox = arrow.GetComponent<BArrowBox>();
            if (arrowBox.direction == dir && arrowBox.index == index) {
                return arrowBox;
            }
        }
        return null;
    }

    private void UpdateGrabbingBox() {
        int width = grabBoxWidthSequence[currentGrabbingBoxIndex];
        tk2dSlicedSprite grabbox = currentGrabbingBox.GetComponent<tk2dSlicedSprite>();
        // The placer is one cell tall and width cells long at 240 units per cell; Update applies
        // the turn for side markers.
        grabbox.dimensions = new Vector2(240 * width, 240);
    }

    /// <summary>
    /// Builds a rectangle from the bounds' x and z axes, a top-down footprint rather than the x-y
    /// plane used elsewhere here.
    /// </summary>
    Rect GetRect(Bounds b) {
        return new Rect() {
            center = new Vector2(b.center.x, b.center.z),
            size = new Vector2(b.size.x, b.size.z)
        };
    }

    public void ItemPositionMoveTo(NotificationCenter.Notification noti) {
        Hashtable data = noti.data;

        // The payload values are unboxed with int casts, so they must hold ints. The item id minus
        // 100 indexes testboxes, so ids are expected to be 100 plus the block's creation order.
        int itemId = (int)data["itemID"];
        int x = (int)data["x"];
        int y = (int)data["y"];
        Vector3 pos = ConvertBoardPositionToWorld(x, y);
        // Placing stays blocked until this block finishes its half-second move.
        canPlaceBoard = false;
        testboxes[itemId - 100].DOMove(pos, 0.5f).OnComplete(() => {
            canPlaceBoard = true;
        });

        Debug.Log("Moving!!");
    }

    /// <summary>
    /// Returns a cell's lower-left corner at z = 0, recomputing the cell size from boardBg on each
    /// call so it works before singleW is set. A background from x = -3 to 3 on a 5 wide board
    /// gives cells 1.2 wide, so x = 2 maps to -0.6.
    /// </summary>
    public Vector3 ConvertBoardPositionToWorld(int x, int y) {
        Bounds BgBounds = boardBg.GetComponent<Renderer>().bounds;
        float singleWidth = BgBounds.extents.x * 2 / board.boardWidth;
        float singleHeight = BgBounds.extents.y * 2 / board.boardHeight;

        return new Vector3(0, 0, 0) {
            x = BgBounds.min.x + singleWidth * x,
            y = BgBounds.min.y + singleHeight * y
        };
    }

}
