/*
 * Plays a timed success sequence: it stops camera panning, fades out the game UI layer, shrinks a
 * mask circle while fading in a white background, then shows a success circle and fades in the
 * next button. Each tween runs by itself, while the coroutine's waits space out the stages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class BSuccessMenu : MonoBehaviour
{
    public Transform maskCircle;
    public Transform nextButtonText;
    public Transform nextButtonArrow;
    public Transform backgroundWhite;
    public Transform successCircle;

	public void StartAnimation()
    {
        StartCoroutine(IEStartAnimation());
    }

    public IEnumerator IEStartAnimation()
    {
        successCircle.gameObject.SetActive(false);
        BUIController.Instance.camPan.canPan = false;
        maskCircle.localScale = new Vector3(1807, 1807, 1);
        // The button text and arrow start fully transparent so that their later fades to alpha 1
        // begin from nothing.
        nextButtonText.GetComponent<Text>().color = new Color(0, 0, 0, 0);
        nextButtonArrow.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        BUIController.Instance.gameUILayer.GetComponent<CanvasGroup>().DOFade(0, 0.3f);
        BUIController.Instance.gameUILayer.GetComponent<SpriteRendererGroup>().ROFade(0, 0.3f);
        maskCircle.localScale = new Vector3(1365.76f, 1365.76f, 1365.76f);
        maskCircle.DOScale(new Vector3(365.76f, 365.76f, 365.76f), 0.8f).SetEase(Ease.OutBack);
        backgroundWhite.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        backgroundWhite.GetComponent<Image>().DOFade(1, 0.6f).SetEase(Ease.OutBack);
        // Waits place the success circle at 0.7s, the text fade at 2.2s and the arrow fade at
        // 2.9s.
        yield return new WaitForSeconds(0.7f);
        successCircle.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        nextButtonText.GetComponent<Text>().DOFade(1, 1f);
        yield return new WaitForSeconds(0.7f);
        nextButtonArrow.GetComponent<Image>().DOFade(1, 1f);
    }
}
