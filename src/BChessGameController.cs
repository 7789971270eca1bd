using UnityEngine;

/// <summary>
/// Controller of the level scene: holds the current level's info and the board, snaps the blocks
/// and hint targets to their cells on start, and says when the player may interact.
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
        foreach (BBlockObject block in FindObjectsOfType<BBlockObject>())
        {
            block.InitPos();
        }

        if (style2)
        {
            style2.SetupStyle();
        }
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
