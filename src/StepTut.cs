/*
 * Shows tutorial hints only on levels 1 to 4 and deactivates itself on any other level.
 * showStepText and showLastStepText fill a hint with translated text and move it to the arrow's
 * position. Both hide the whole object once the game is finished. The preview controller is looked
 * up above the arrow at start, so showStepText needs an assigned arrow.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class StepTut : MonoBehaviour {
    public Transform arrow;
    public Transform hint_Step;
    public Transform hint_lastStep;

    public Text text_step;
    public Text text_lastStep;

    protected BShowingSeqPreview _bseqController;

    public int currentStepTutIndex = -1;

    void Start()
    {
        currentStepTutIndex = -1;
        if (arrow)
        {
            _bseqController = arrow.GetComponentInParent<BShowingSeqPreview>();
        }

        int lv = BLogicController.Instance.CurrentLevel();

        if (lv >= 1 && lv <= 4)
        {
            gameObject.SetActive(true);

            hint_Step.gameObject.SetActive(false);
            // Both hints start hidden here, and the show methods only set their text and position.
            hint_lastStep.gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void showStepText()
    {
        if(BLogicController.Instance.isGameFinished)
        {
            gameObject.SetActive(false);
            return;
        }
        string text;
        int currentIndex;
        currentIndex = BChessGameController.Instance.currentGrabbingBoxIndex;

        // Clamps the grabbing index to the last preview block: with 4 blocks, an index of 5
        // becomes 3.
        if(currentIndex >= _bseqController.previewBlocks.Count)
        {
            currentIndex = _bseqController.previewBlocks.Count - 1;
        }

        int num = _bseqController.previewBlocks[currentIndex]
            .transform.GetComponent<BShowingSequcencePreviewBlock>().blockNum;
        text = BLogicController.GetTranslation("STEP_TUT");

        text_step.text = text;
        // The hint is placed at the arrow's world position at the moment of the call and does not
        // follow the arrow afterward.
        hint_Step.position = arrow.position;
    }

    public void showLastStepText()
    {
        if (BLogicController.Instance.isGameFinished)
        {
            gameObject.SetActive(false);
            return;
        }

        text_lastStep.text = BLogicController.GetTranslation("FINAL_STEP_TUT");
        hint_lastStep.position = arrow.position;
    }


}
