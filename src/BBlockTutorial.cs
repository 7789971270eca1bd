/*
 * Runs an in-game tutorial as a numbered state machine held in tutState, showing translated
 * captions and fading hint overlays stage by stage. StartTut activates the object and plays the
 * intro. After that, each advance changes tutState and starts NextTut, which waits briefly and
 * then plays the branch for the new value. Stages 5 and 9 teach a move, so they show no Next
 * button and wait for the game to call StepDone; WrongStep jumps to a recovery stage that rejoins
 * the flow at 6. Stage 8 can also be finished by turning or panning the camera. Board placement
 * and camera panning start disabled and are switched on at the stages that need them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BBlockTutorial : MonoBehaviour
{
    public Transform tutBottomTextParent;
    public Text tutText;
    public Transform tutHintImage;
    public Text tutHintImageText;
    public Image textNextButton;
    public Image textNextButtonShape;
    public Transform sequenceHintTransform;
    public Transform sequenceTransform;
    public Transform sequenceBg;
    public Transform rotateHintTransform;
    public Transform sequenceBoardTransform;
    public Transform grabberTransform;

    public Canvas mainCanvas;
    /// <summary>
    /// Step panels: stepTut1 is faded in at stage 4 and hidden at 5, and stepTut2 is faded in at 7
    /// and hidden at 8.
    /// </summary>
    public CanvasGroup stepTut1;
    public CanvasGroup stepTut2;
    public Tween rotateTextTween;

    /// <summary>
    /// Set by the wrong-move branches (99 and 131). Stages 9 and 10 then use secondStep2Transform
    /// instead of secondStepTransform.
    /// </summary>
    public bool isInWrongStep;
    public BHintArea hintArea;
    /// <summary>
    /// Current stage, starting at 0 for the intro. Next taps, camera turns and StepDone add one,
    /// WrongStep sets 99, and branches 99 and 131 rewrite it themselves.
    /// </summary>
    public int tutState;

    private void Start ()
    {
        // Transform.Find with a plain name searches only the direct children of the board base.
        var hintAreaObj = BChessGameController.Instance.chessBoardBase.transform.Find("HintArea");

        // If no such child exists, hintArea keeps its Inspector value. Stages 1–3, 5, 6, 9, 10 and
        // 99 all dereference it.
        if (hintAreaObj)
        {
            hintArea = hintAreaObj.GetComponent<BHintArea> ();
            // Points the hint area at this tutorial's star image, so stages 1, 2 and 10 can fade
            // it through hintArea.hintTarget.
            hintArea.hintTarget = tutHintImage.transform;
        }
            
        // Registers for the CamAngleChanged notification, which is handled by the method of the
        // same name below.
        NotificationCenter.DefaultCenter.AddObserver(this, "CamAngleChanged");
    }
    

    public void CamAngleChanged ()
    {
        // The camera-angle notification only matters during the rotate stage. Turning the camera
        // completes the stage as a Next tap would, and hides the button; a fade-in still running is
        // killed first, so it cannot enable the button in stage 9.
        if (tutState == 8)
        {
            // The bobbing loop on the button is targeted at its transform, not the Image, so it
            // keeps running after this kill.
            textNextButtonShape.DOKill ();
            NextDialogButtonTapped ();
        }
    }

    private void Update ()
    {
        // Keeps the rotate hint over the grabber every frame by mapping the grabber's world
        // position to canvas space. This runs in every stage, even while the hint is hidden.
        rotateHintTransform.localPosition = ROHelper.ConvertWorldPositionToCanvasPosition(Camera.main, mainCanvas, grabberTransform.position);
        
        // Panning ends the rotate stage only once the Next button has become interactable, which
        // happens after its fade-in. HideNexButton clears interactable at once, so one pan
        // advances the stage a single time.
        if (tutState == 8 && BUIController.Instance.camPan.isPanning && textNextButton.GetComponent<Button>().interactable)
        {
            NextDialogButtonTapped ();
        }
        
    }


    public void StartTut ()
    {
        gameObject.SetActive (true);
        // The intro runs as a coroutine because it paces captions with timed waits.
        StartCoroutine (IEStartTut ());
    }




    public IEnumerator IEStartTut ()
    {
        rotateHintTransform.localPosition = ROHelper.ConvertWorldPositionToCanvasPosition(Camera.main, mainCanvas, grabberTransform.position);
        rotateHintTransform.localPosition = new Vector3 (rotateHintTransform.localPosition.x + 8, rotateHintTransform.localPosition.y - 47, rotateHintTransform.localPosition.z);
        // Disables panning and board placement so the player can only read until stages 8 and 5
        // turn them back on.
        BUIController.Instance.camPan.canPan = false;
        BChessGameController.Instance.canPlaceBoard = false;
        tutBottomTextParent.GetComponent<SpriteRendererGroup>().alpha = 0;

        // A zero-length fade hides the button immediately, so the first ShowNextButton fades it in
        // from nothing.
        textNextButtonShape.DOFade (0, 0);
        // SetRelative makes the button bob 10 units up from its current spot and back, forever (-1
        // loops).
        textNextButtonShape.transform.DOLocalMoveY (10, 0.5f).SetRelative ().SetLoops (-1, LoopType.Yoyo);

        // Each StartTut call adds another listener, so the tutorial is meant to start once; with
        // two listeners, one tap would advance two stages.
        textNextButton.GetComponent<Button>().onClick.AddListener (() =>
        {
            NextDialogButtonTapped ();
        });


        HideNexButton ();
        // Intro timing: the bar fades in over 0.3 s, the intro caption appears, and the Next
        // button follows 2 s later.
        tutBottomTextParent.GetComponent<Image>().DOFade (1, 0.3f);
        yield return new WaitForSeconds (0.3f);
        tutText.GetComponent<Text>().text = BLogicController.GetTranslation("GAME_INTRO");
        tutText.GetComponent<Text>().DOFade (1, 0.3f);
        yield return new WaitForSeconds (2f);
        ShowNextButton ();
    }


    public void HideNexButton ()
    {
        // Interactable is cleared at once while the fade takes 0.8 s, so a fading button can no
        // longer be tapped.
        textNextButton.GetComponent<Button>().interactable = false;
        textNextButtonShape.DOFade (0, 0.8f);
    }


    public void ShowNextButton ()
    {
        // The button becomes tappable only when the 0.4 s fade finishes. This also gates the
        // panning check in Update.
        textNextButtonShape.DOFade (1, 0.4f).OnComplete (() => { textNextButton.GetComponent<Button>().interactable = true; });
    }


    public void NextDialogButtonTapped ()
    {
        // The stage is raised before the coroutine starts, so NextTut plays the new stage. Hiding
        // the button immediately keeps a double tap from skipping a stage.
        tutState++;
        HideNexButton ();
        StartCoroutine (NextTut ());
    }



    public IEnumerator NextTut ()
    {
        // The 0.1 s delay means the branch is chosen from tutState as it stands after the wait.
        yield return new WaitForSeconds (.1f);

        // Helper sprite for the rotate caption, shown and looped in stage 8 and faded in stage 9.
        SpriteRenderer rotateText = BUIController.Instance.camPan.grbHelper;

        // Branches are listed out of numeric order. Only tutState values 1–10, 99 and 131 have a
        // branch; any other value plays nothing.
        if (tutState == 1)
        {
            tutText.DOFade (0, 0.3f);
            yield return new WaitForSeconds (0.5f);
            tutText.text = BLogicController.GetTranslation("SEE_THE_STAR_TARGET");
            tutText.DOFade (1, 0.3f);
            yield return new WaitForSeconds (1.3f);
            // The star image is activated at alpha 0 and then faded in, so it does not flash at
            // full opacity.
            hintArea.hintTarget.transform.gameObject.SetActive (true);
            hintArea.hintTarget.transform.GetComponent<CanvasGroup>().alpha = 0;
            hintArea.hintTarget.transform.GetComponent<CanvasGroup>().DOFade (1, 0.3f);
            yield return new WaitForSeconds (0.6f);
            ShowNextButton ();
        }
        else if (tutState == 4)
        {
            // Stage 4 fades out only the sequence hint shown in stage 3; the sequence background
            // and the sequence itself stay visible.
            sequenceHintTransform.transform.GetComponentInChildren<CanvasGroup>().DOFade (0, 0.3f);
            tutText.DOFade (0, 0.3f);
            yield return new WaitForSeconds (.3f);
            
            tutText.text = "YOU ARE IN STEP 1. THE SYMBOL MEANS YOU WILL HAVE 1 CUBE TO PUSH IN STEP 1.";
            tutText.fontSize = 34;
            tutText.text = BLogicController.GetTranslation("TUT_STEP1");
            tutText.DOFade (1, 0.3f);
            
            yield return new WaitForSeconds (.3f);
            // The panel is enabled before its alpha is reset to 0, so the fade always starts from
            // invisible.
            stepTut1.gameObject.SetActive (true);
            stepTut1.alpha = 0;
            stepTut1.DOFade (1, 0.5f);
            
            yield return new WaitForSeconds (2.5f);
            
            ShowNextButton ();
            
            
        }else if (tutState == 7)
        {
            tutText.DOFade (0, 0.3f);
            yield return new WaitForSeconds (.3f);

            tutText.fontSize = 30;
            tutText.text = BLogicController.GetTranslation("TUT_STEP2");
            
            tutText.DOFade (1, 0.3f);
            
            yield return new WaitForSeconds (.3f);
            stepTut2.gameObject.SetActive (true);
            stepTut2.alpha = 0;
            stepTut2.DOFade (1, 0.5f);
            
            yield return new WaitForSeconds (2.5f);
            
            ShowNextButton ();

            
        }
        else if (tutState == 3)
        {
           

            // DOKill finds the endless yoyo from stage 2 because that tween was given this group
            // as its target. Without the kill, the loop would fight the fade-out.
            hintArea.fourLinesTransform.GetComponent<SpriteRendererGroup>().DOKill ();
            // Fades the lines from their current alpha to 0 over 0.6 s and deactivates them only
            // once the fade completes.
            DOTween.To (() => hintArea.fourLinesTransform.GetComponent<SpriteRendererGroup>().alpha,
                    x => hintArea.fourLinesTransform.GetComponent<SpriteRendererGroup>().alpha = x, 0, 0.6f)
                .OnComplete (() =>
                {
                    hintArea.fourLinesTransform.gameObject.SetActive (false);
                });


            tutText.DOFade (0, 0.3f);
            yield return new WaitForSeconds (.3f);
            tutText.text = BLogicController.GetTranslation("TUT_GAME_STEP");
            tutText.DOFade (1, 0.3f);

            sequenceBg.transform.gameObject.SetActive (true);
            sequenceBg.transform.GetComponentInChildren<CanvasGroup>().alpha = 0;
            sequenceBg.transform.GetComponentInChildren<CanvasGroup>().DOFade (1, 0.3f);

            sequenceHintTransform.transform.gameObject.SetActive (true);
            sequenceHintTransform.transform.GetComponentInChildren<CanvasGroup>().alpha = 0;
            sequenceHintTransform.transform.GetComponentInChildren<CanvasGroup>().DOFade (1, 0.3f);

            sequenceTransform.transform.gameObject.SetActive (true);
            // Reparents the sequence under this tutorial object, where it stays for the rest of
            // the tutorial.
            sequenceTransform.parent = this.transform;
            sequenceTransform.GetComponent<CanvasGroup>().alpha = 0;
            sequenceTransform.GetComponent<CanvasGroup>().DOFade (1, 0.5f);
            yield return new WaitForSeconds (1);
            ShowNextButton ();
        }
        else if (tutState == 2)
        {
            // Stage 2 fades out the star target that stage 1 showed.
            hintArea.hintTarget.transform.GetComponent<CanvasGroup>().DOFade (0, 0.3f);
            tutText.DOFade (0, 0.3f);
            yield return new WaitForSeconds (.3f);
            tutText.text = BLogicController.GetTranslation("TUT_PUSH_FROM_FOUR_DIR");
            tutText.DOFade (1, 0.3f);
            yield return new WaitForSeconds (.5f);
            hintArea.fourLinesTransform.gameObject.SetActive (true);
            hintArea.fourLinesTransform.GetComponent<SpriteRendererGroup>().alpha = 0;

            // Pulses the four lines between their alpha and 0.6 every 0.6 s without end. SetTarget
            // is what lets stage 3 stop the loop through DOKill on the group.
            DOTween.To (() => hintArea.fourLinesTransform.GetComponent<SpriteRendererGroup>().alpha,
                    x => hintArea.fourLinesTransform.GetComponent<SpriteRendererGroup>().alpha = x, 0.6f, 0.6f).SetLoops (-1, LoopType.Yoyo)
                .SetTarget (hintArea.fourLinesTransform.GetComponent<SpriteRendererGroup>());

            yield return new WaitForSeconds (1.6f);


            ShowNextButton ();
            

        }
        else if (tutState == 5)
        {
            // Stage 5 lets the player act: placement is enabled and no Next button is shown. The
            // game's StepDone leads to 6, and WrongStep leads to 99.
            stepTut1.DOFade (0, 0.5f);
            yield return new WaitForSeconds (0.5f);
            stepTut1.gameObject.SetActive (false);
            tutText.DOFade (0, 0.3f);
            yield return new WaitForSeconds (.3f);
            BChessGameController.Instance.canPlaceBoard = true;

            tutText.text = BLogicController.GetTranslation("TUT_PUSH_HERE_FIRST");
            tutText.DOFade (1, 0.3f);

            yield return new WaitForSeconds (.3f);
            hintArea.firstStepTransform.gameObject.SetActive (true);
            hintArea.firstStepTransform.GetComponentInChildren<SpriteRendererGroup>().alpha = 0;
            hintArea.firstStepTransform.transform.GetComponentInChildren<CanvasGroup>().alpha = 0;
            hintArea.firstStepTransform.transform.GetComponentInChildren<CanvasGroup>().DOFade (1, 0.3f);

            // Same pulsing pattern as the four lines, targeted so that stages 6 and 99 can kill
            // it.
            DOTween.To (() => hintArea.firstStepTransform.GetComponent<SpriteRendererGroup>().alpha,
                    x => hintArea.firstStepTransform.GetComponent<SpriteRendererGroup>().alpha = x, 0.6f, 0.6f).SetLoops (-1, LoopType.Yoyo)
                .SetTarget (hintArea.firstStepTransform.GetComponent<SpriteRendererGroup>());

            yield return new WaitForSeconds (0.3f);
        }
        else if (tutState == 6)
        {
            // Stage 6 follows a correct first move. It locks placement again and clears the
            // first-step hint before the success caption.
            BChessGameController.Instance.canPlaceBoard = false;
            hintArea.firstStepTransform.GetComponent<SpriteRendererGroup>().DOKill ();
            DOTween.To (() => hintArea.firstStepTransform.GetComponent<SpriteRendererGroup>().alpha,
                    x => hintArea.firstStepTransform.GetComponent<SpriteRendererGroup>().alpha = x, 0, 0.6f)
                .OnComplete (() =>
                {
                    hintArea.firstStepTransform.gameObject.SetActive (false);
                });
            hintArea.firstStepTransform.transform.GetComponentInChildren<CanvasGroup>().DOFade (0, 0.3f);


            tutText.DOFade (0, 0.3f);

            // The 0.6 s wait matches the hint fade-out, so the new caption appears after the hint
            // is gone.
            yield return new WaitForSeconds (.6f);
            tutText.text = BLogicController.GetTranslation("TUT_PUSH_SUCCESS");
            tutText.DOFade (1, 0.3f);
            yield return new WaitForSeconds (1.3f);
            ShowNextButton ();
        }
        else if (tutState == 8)
        {

            // Stage 8 teaches rotation: it hides the step 2 panel, enables panning and shows the
            // rotate hint over the grabber.
            stepTut2.DOFade (0, 0.5f);
            yield return new WaitForSeconds (0.5f);
            stepTut2.gameObject.SetActive (false);

            // Panning stays enabled from here on; this class never turns it off again.
            BUIController.Instance.camPan.canPan = true;
            tutText.DOFade (0, 0.3f);

            rotateHintTransform.localPosition = ROHelper.ConvertWorldPositionToCanvasPosition(Camera.main, mainCanvas, grabberTransform.position);

            yield return new WaitForSeconds (.3f);
            tutText.text = BLogicController.GetTranslation("TUT_ROTATE");
            tutText.DOFade (1, 0.3f);
            yield return new WaitForSeconds (.5f);

            BUIController.Instance.grabRotater.gameObject.SetActive (true);
           
            CanvasGroup rotateHintGroup = rotateHintTransform.GetComponent<CanvasGroup>();
            rotateHintGroup.gameObject.SetActive (true);
            rotateHintGroup.alpha = 0;
            DOTween.To (() => rotateHintGroup.alpha, x => rotateHintGroup.alpha = x, 1, 0.6f);
            

            yield return new WaitForSeconds (.3f);
            rotateText.gameObject.SetActive (true);
            // Slides the helper 4 units left from where it is now over 2 s, then jumps back and
            // repeats forever.
            rotateText.transform.DOLocalMove ( rotateText.transform.localPosition - new Vector3(4,0,0), 2).SetLoops (-1, LoopType.Restart);

            // A camera turn may already have moved on to stage 9, which has no Next button.
            if (tutState == 8)
                ShowNextButton ();
        }
        else if (tutState == 9)
        {
            // Stage 9 is reached by a Next tap, a camera turn or a pan. It clears the rotate hint
            // and unlocks placement for the second move.
            rotateText.DOFade (0, 0.6f);
            CanvasGroup rotateHintGroup = rotateHintTransform.GetComponent<CanvasGroup>();
            rotateHintGroup.gameObject.SetActive (false);
            DOTween.To (() => rotateHintGroup.alpha, x => rotateHintGroup.alpha = x, 0, 0.6f);

            yield return new WaitForSeconds (0.6f);
            BChessGameController.Instance.canPlaceBoard = true;
            
            tutText.DOFade (0, 0.3f);
            yield return new WaitForSeconds (.3f);
            tutText.text = BLogicController.GetTranslation("TUT_PUSH_AGAIN");
            

            tutText.DOFade (1, 0.3f);
            yield return new WaitForSeconds (.5f);

            // After a wrong first move, the alternate second-step hint is pulsed; otherwise the
            // normal one is.
            if (isInWrongStep) 
            {
                hintArea.secondStep2Transform.gameObject.SetActive (true);
                hintArea.secondStep2Transform.GetComponent<SpriteRendererGroup>().alpha = 0;
               
                DOTween.To (() => hintArea.secondStep2Transform.GetComponent<SpriteRendererGroup>().alpha,
                        x => hintArea.secondStep2Transform.GetComponent<SpriteRendererGroup>().alpha = x, 0.6f, 0.6f).SetLoops (-1, LoopType.Yoyo)
                .SetTarget (hintArea.secondStep2Transform.GetComponent<SpriteRendererGroup>());

            }
            else
            {
                hintArea.secondStepTransform.gameObject.SetActive (true);
                hintArea.secondStepTransform.GetComponent<SpriteRendererGroup>().alpha = 0;
              
                DOTween.To (() => hintArea.secondStepTransform.GetComponent<SpriteRendererGroup>().alpha,
                        x => hintArea.secondStepTransform.GetComponent<SpriteRendererGroup>().alpha = x, 0.6f, 0.6f).SetLoops (-1, LoopType.Yoyo)
                .SetTarget (hintArea.secondStepTransform.GetComponent<SpriteRendererGroup>());
            }

            
            // No Next button here; the stage waits for the game's StepDone to move to 10.
            yield return new WaitForSeconds (0.3f + 1.3f);
        }
        else if (tutState == 10)
        {
            // Stage 10 stops whichever second-step pulse stage 9 started, choosing it by the same
            // flag.
            if (isInWrongStep)
            {
                hintArea.secondStep2Transform.GetComponent<SpriteRendererGroup>().DOKill ();
                DOTween.To (() => hintArea.secondStep2Transform.GetComponent<SpriteRendererGroup>().alpha,
                        x => hintArea.secondStep2Transform.GetComponent<SpriteRendererGroup>().alpha = x, 0, 0.6f)
                    .OnComplete (() =>
                                    {
                                        hintArea.secondStep2Transform.gameObject.SetActive (false);
                                    });
            }
            else
            {
                hintArea.secondStepTransform.GetComponent<SpriteRendererGroup>().DOKill ();
                DOTween.To (() => hintArea.secondStepTransform.GetComponent<SpriteRendererGroup>().alpha,
                        x => hintArea.secondStepTransform.GetComponent<SpriteRendererGroup>().alpha = x, 0, 0.6f)
                    .OnComplete (() =>
                                    {
                                        hintArea.secondStepTransform.gameObject.SetActive (false);
                                    });
            }


            // Fades out the caption, the bottom bar and the star target. The tutorial object
            // itself stays active.
            tutText.DOFade (0, 0.3f);
            tutBottomTextParent.GetComponent<Image>().DOFade (0, 0.3f);
            hintArea.hintTarget.transform.GetComponent<CanvasGroup>().DOFade (0, 0.3f);
            
        }else if (tutState == 99)
        {
            // Stage 99 follows a wrong first move and clears the first-step hint exactly as stage
            // 6 does.
            BChessGameController.Instance.canPlaceBoard = false;
            hintArea.firstStepTransform.GetComponent<SpriteRendererGroup>().DOKill ();
            DOTween.To (() => hintArea.firstStepTransform.GetComponent<SpriteRendererGroup>().alpha,
                    x => hintArea.firstStepTransform.GetComponent<SpriteRendererGroup>().alpha = x, 0, 0.6f)
                .OnComplete (() =>
                {
                    hintArea.firstStepTransform.gameObject.SetActive (false);
                });
            hintArea.firstStepTransform.transform.GetComponentInChildren<CanvasGroup>().DOFade (0, 0.3f);
            
            tutText.DOFade (0, 0.3f);

            yield return new WaitForSeconds (.6f);
            tutText.text = BLogicController.GetTranslation("TUT_WRONG_STEP");
            tutText.DOFade (1, 0.3f);
            yield return new WaitForSeconds (1.3f);
            
            // Rejoins the normal flow: with tutState at 6, the next Next tap runs stage 7 as on
            // the success path. The flag later selects secondStep2Transform.
            isInWrongStep = true;
            tutState = 6;
            ShowNextButton ();


        }else if (tutState == 131)
        {
            // Moves straight to 10 without running stage 10's cleanup, so a later advance goes to
            // 11, which no branch handles.
            tutState = 10;

            // The caption is faded to full alpha, not out, before its text is swapped 0.6 s later.
            tutText.DOFade (1, 0.3f);

            yield return new WaitForSeconds (.6f);
            tutText.text = BLogicController.GetTranslation("TUT_FINISH_WRONG_WAY");
            tutText.DOFade (1, 0.3f);
            yield return new WaitForSeconds (1.3f);
            
            isInWrongStep = true;
        }

        
    }


    public void ShowTheHintBoard (Transform tf)
    {
        
    }


    public void StepDone ()
    {
        // Advances one stage for a game event, without touching the Next button. Stages 5 and 9
        // rely on this to continue.
        tutState++;
        StartCoroutine (NextTut ());
    }


    public void WrongStep ()
    {
        // Jumps to the recovery stage from whatever stage is current. That branch later resets
        // tutState to 6.
        tutState = 99;
        StartCoroutine (NextTut ());
    }
}
