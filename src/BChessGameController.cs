using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Controller of the level scene: holds the current level's info and the board, snaps the blocks
/// and hint targets to their cells on start, and says when the player may interact. A touch on the
/// ring one cell outside the board places the grab placer there; a release pushes it in.
/// </summary>
public class BChessGameController : MonoBehaviour
{
    public static BChessGameController Instance;

    public BChessboardBase chessBoardBase;
    public BLevelInfo levelInfo;

    public bool canPlaceBoard = true;
    public bool isInTut;
    // The four corner poles; grab boxes are freed toward pole i % 4.
    public Transform[] poles = new Transform[4];
    public int currentGrabbingBoxIndex;

    public PBStyle2 style2;
    public Behaviour bloomEffect;
    public ParticleSystem snowingParticle;
    public Animator rootAnimator;

    public BChessboardGrabPlacer grabPlacer;
    public BBlockTutorial tutorial;
    public BSuccessMenu successMenu;

    BBoard board;
    // Index i holds the block of board.items[i], whose ItemPositionMoveTo id is 100 + i.
    List<BBlockObject> blocks = new List<BBlockObject>();

    void Awake()
    {
        Instance = this;
        // Set here so that other scripts' Start can read boardSizeX.
        BLogicController logic = BLogicController.Instance;
        levelInfo = logic.seneInfos[0].levelInfos[logic.CurrentLevel()];
    }

    void Start()
    {
        // Cell sizes must be known before any cell <-> world conversion below or in Update.
        chessBoardBase.InitBoardWithSize(levelInfo.boardSizeX);

        foreach (BHintPositionObject hint in FindObjectsOfType<BHintPositionObject>())
        {
            hint.InitPos();
        }
        BLogicController.Instance.isGameFinished = false;
        board = new BBoard();
        board.boardWidth = board.boardHeight = levelInfo.boardSizeX;
        board.GenBoard();
        foreach (BBlockObject block in FindObjectsOfType<BBlockObject>())
        {
            block.InitPos();
            // The block's cells are relative to its own cell; no shape is one cell.
            List<BBoardCell> cells = new List<BBoardCell>();
            if (block.blockCellShapes != null)
            {
                foreach (Vector2 c in block.blockCellShapes)
                {
                    cells.Add(new BBoardCell((int)c.x, (int)c.y));
                }
            }
            if (cells.Count == 0)
            {
                cells.Add(new BBoardCell(0, 0));
            }
            BBoardItem item = new BBoardItem(cells.ToArray());
            board.board[(int)block.Position.x][(int)block.Position.y].item = item;
            board.items.Add(item);
            blocks.Add(block);
        }
        board.UpdateBoardCells();
        NotificationCenter.DefaultCenter.AddObserver(this, "ItemPositionMoveTo");

        if (grabPlacer)
        {
            grabPlacer.SetupGrabBoxes();
            grabPlacer.SetupArrowShooters();
            grabPlacer.SetArrowShootersActive(false);
        }

        if (style2)
        {
            style2.SetupStyle();
        }

        PBCameraEffectController effect = FindObjectOfType<PBCameraEffectController>();
        if (effect)
        {
            effect.TryStyleForLevel(BLogicController.Instance.CurrentLevel());
        }

        if (tutorial && BLogicController.Instance.CurrentLevel() == 0)
        {
            isInTut = true;
            tutorial.StartTut();
        }
    }

    /// <summary>
    /// While the finger is down on a ring cell beside the board, the grab placer stands there
    /// facing in, with its boxes and arrows; a release there pushes it in. A touch anywhere else
    /// sends the boxes back.
    /// </summary>
    void Update()
    {
        if (!grabPlacer || !canPlaceBoard || !CanInteracteWithGame() || BUIController.Instance.camPan.isPanning)
        {
            return;
        }
        if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
        {
            return;
        }

        int n = levelInfo.boardSizeX;
        BBoardCell cell = new BBoardCell(-9, -9);
        Ray ray = BUIController.Instance.camPan.gameCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (chessBoardBase.touchRayCastPlane.GetComponent<BoxCollider>().Raycast(ray, out hit, 300))
        {
            cell = chessBoardBase.GetCellFor2DPosition(hit.point);
        }

        // On the ring exactly one of the two coordinates is outside the board, so corners and the
        // board itself are left out.
        bool alongRows = cell.x == -1 || cell.x == n;
        bool onRing = cell.x >= -1 && cell.x <= n && cell.y >= -1 && cell.y <= n && alongRows != (cell.y == -1 || cell.y == n);
        if (!onRing)
        {
            grabPlacer.grabBoxesMeshEnable = false;
            grabPlacer.SetArrowShootersActive(false);
            return;
        }

        BBoard.BoardDirection dir = cell.x == -1 ? BBoard.BoardDirection.ToRight : cell.x == n ? BBoard.BoardDirection.ToLeft
            : cell.y == -1 ? BBoard.BoardDirection.ToTop : BBoard.BoardDirection.ToBottom;
        // Pulled back so that all width lanes of the placer are on the board.
        int lane = Mathf.Min(alongRows ? cell.y : cell.x, n - grabPlacer.width);
        cell = alongRows ? new BBoardCell(cell.x, lane) : new BBoardCell(lane, cell.y);

        if (Input.GetMouseButtonUp(0))
        {
            StartCoroutine(PushGrabBox(dir, lane, cell));
            return;
        }
        grabPlacer.transform.position = StripPosition(dir, cell.x, cell.y);
        grabPlacer.SetArrowShootersFacing(dir);
        grabPlacer.SetArrowShootersActive(true);
        grabPlacer.grabBoxesMeshEnable = true;
        grabPlacer.TouchBoardPositionChanged(cell.x, cell.y);
    }

    /// <summary>
    /// The middle of the placer's width lanes when its first cell is (x, y).
    /// </summary>
    Vector3 StripPosition(BBoard.BoardDirection dir, int x, int y)
    {
        float half = (grabPlacer.width - 1) / 2f;
        bool alongRows = dir == BBoard.BoardDirection.ToRight || dir == BBoard.BoardDirection.ToLeft;
        return chessBoardBase.GetWorld2DPositionForCellPosition(x + (alongRows ? 0 : half), y + (alongRows ? half : 0), false);
    }

    /// <summary>
    /// Slides the placer in by the steps its strip moves, then applies the push to the board; a
    /// push that can't enter every lane moves nothing. Input is held until the boxes go back.
    /// </summary>
    public IEnumerator PushGrabBox(BBoard.BoardDirection dir, int lane, BBoardCell ringCell)
    {
        if (board.PushItemLengthFromOutside(grabPlacer.width, dir, lane, true) == 0)
        {
            canPlaceBoard = false;
            grabPlacer.SetToPushing();
            bool alongRows = dir == BBoard.BoardDirection.ToRight || dir == BBoard.BoardDirection.ToLeft;
            int step = board.GetMoveStepWhenPushItemShape(BBoard.StraightShape(grabPlacer.width, dir), dir, lane);
            int dx, dy;
            BBoard.StepOf(dir, out dx, out dy);
            yield return grabPlacer.transform.DOMove(StripPosition(dir, ringCell.x + dx * step, ringCell.y + dy * step), 0.3f).WaitForCompletion();

            board.PushItemLengthFromOutside(grabPlacer.width, dir, lane, false);
            currentGrabbingBoxIndex++;
            grabPlacer.isPushing = false;
            canPlaceBoard = true;
            if (isInTut && (tutorial.tutState == 5 || tutorial.tutState == 9))
            {
                TutorialStepPushed(alongRows, ringCell);
            }
            CheckFinished();
        }
        grabPlacer.grabBoxesMeshEnable = false;
        grabPlacer.SetArrowShootersActive(false);
    }

    /// <summary>
    /// The tutorial's push is right when the strip covers the ring cell under the hint mark that
    /// the stage shows.
    /// </summary>
    void TutorialStepPushed(bool alongRows, BBoardCell ringCell)
    {
        Transform mark = tutorial.hintArea.firstStepTransform;
        if (tutorial.tutState == 9)
        {
            mark = tutorial.isInWrongStep ? tutorial.hintArea.secondStep2Transform : tutorial.hintArea.secondStepTransform;
        }
        BBoardCell hinted = chessBoardBase.GetCellFor2DPosition(mark.position);
        int from = alongRows ? ringCell.y : ringCell.x;
        int at = alongRows ? hinted.y : hinted.x;
        bool sameSide = alongRows ? hinted.x == ringCell.x : hinted.y == ringCell.y;
        if (sameSide && at >= from && at < from + grabPlacer.width)
        {
            tutorial.StepDone();
        }
        else
        {
            tutorial.WrongStep();
        }
    }

    /// <summary>
    /// The level is won when a block covers every target: progress is saved and the success
    /// animations play.
    /// </summary>
    void CheckFinished()
    {
        foreach (BHintPositionObject hint in FindObjectsOfType<BHintPositionObject>())
        {
            if (board.board[(int)hint.Position.x][(int)hint.Position.y].coveredBy == null)
            {
                return;
            }
        }
        BLogicController.Instance.isGameFinished = true;
        int next = BLogicController.Instance.CurrentLevel() + 1;
        if (next > PlayerPrefs.GetInt(BLogicController.LatestLevelKey + 0, 0))
        {
            PlayerPrefs.SetInt(BLogicController.LatestLevelKey + 0, next);
        }
        if (style2)
        {
            style2.OnGameSuccess();
            style2.ShowEndAnimation();
        }
        successMenu.StartAnimation();
    }

    public void ItemPositionMoveTo(NotificationCenter.Notification noti)
    {
        Hashtable data = noti.data;
        BBlockObject block = blocks[(int)data["itemID"] - 100];
        block.Position = new Vector3((int)data["x"], (int)data["y"], block.Position.z);
    }

    /// <summary>
    /// The next button: opens the next level, or the menu after the last one.
    /// </summary>
    public void NextButtonTapped()
    {
        BLogicController logic = BLogicController.Instance;
        if (logic.CurrentLevel() + 1 >= logic.seneInfos[0].levelInfos.Count)
        {
            BUIController.Instance.MenuButtonTapped();
            return;
        }
        logic.SetCurrentLevel(logic.CurrentLevel() + 1);
        logic.loadLevelFromLevelIndex = true;
        Application.LoadLevel("chessboard");
    }

    /// <summary>
    /// False while a pop-up shows or once the game is finished.
    /// </summary>
    public bool CanInteracteWithGame()
    {
        return !ROPopoutController.isShowingPopout && !BLogicController.Instance.isGameFinished;
    }

    /// <summary>
    /// Shows or hides the hint star of every target on the board.
    /// </summary>
    public void LightupHintDots(bool on)
    {
        foreach (BHintPositionObject hint in FindObjectsOfType<BHintPositionObject>())
        {
            if (hint.hintStar)
            {
                hint.hintStar.gameObject.SetActive(on);
            }
        }
    }
}
