/*
 * Drives the home screen: an intro fade with a pulsing start button, a black cover that hides the
 * switch to the level menu, an about panel, social links and a language dropdown. Start picks the
 * route, and the coroutines wait as long as the DOTween fades they start, so each step begins as
 * the previous fade ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

using Lean.Localization;

public class BHomeUIController : MonoBehaviour
{

    public Transform homeTransform;
    public Image homeBG;
    public Button homeStartButton;

    public Image homeBlackCover;

    public Transform levelMenuTransform;

    public Transform aboutusTransform;

    public Dropdown dropdownLanguageSelector;

    // Use this for initialization
    void Start()
    {

        if (BLogicController.Instance.goBackToMenu)
        {
            // The flag is cleared once used, so only this start skips the home view.
            BLogicController.Instance.goBackToMenu = false;
            homeTransform.gameObject.SetActive(false);
            StartCoroutine(FadeAndShowMenu(true));
        }
        else
        {
            StartCoroutine(IEStartHomeAnimation());
        }

        // Registers for the PlayButtonSound notification, which has the same name as the method
        // below.
        NotificationCenter.DefaultCenter.AddObserver(this,"PlayButtonSound");
    }

    public void PlayButtonSound(){
        ROAudioData.Instance.PlaySound (ROAudioData.Instance.buttonSound);
    }

    public IEnumerator IEStartHomeAnimation()
    {
        homeBlackCover.gameObject.SetActive(true);
        homeBlackCover.color = new Color(0, 0, 0, 1);
        homeBlackCover.DOFade(0, 2.5f);
        homeStartButton.interactable = false;
        homeStartButton.image.color = new Color(1f, 1f, 1f, 0f);
        yield return new WaitForSeconds(2.5f);
        homeBlackCover.gameObject.SetActive(false);
        homeStartButton.image.DOFade(1, 0.3f);
        yield return new WaitForSeconds(0.3f);
        // With -1 loops and Yoyo, the button keeps pulsing between full and half alpha and between
        // its scale and 1.2.
        homeStartButton.image.DOFade(0.5f, 0.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        homeStartButton.transform.DOScale(1.2f, 0.8f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        homeStartButton.interactable = true;

    }


    #region home
    public void HomeStartButtonTapped()
    {
        StartCoroutine(FadeAndShowMenu());

    }
        
    public IEnumerator FadeAndShowMenu(bool skipStart = false)
    {
        // Without skipStart the cover fades to black over 0.8 seconds; with it, the cover starts
        // black and is held for 0.8 seconds.
        if (skipStart == false)
        {
            homeBlackCover.gameObject.SetActive(true);
            homeBlackCover.color = new Color(0, 0, 0, 0);
            homeBlackCover.DOFade(1f, 0.8f);
            yield return new WaitForSeconds(0.8f);
        }
        else
        {
            homeBlackCover.gameObject.SetActive(true);
            homeBlackCover.color = new Color(0, 0, 0, 1);
            yield return new WaitForSeconds(0.8f);
        }

        // The menu is swapped in while the screen is black; then the cover fades out and is
        // disabled.
        homeTransform.gameObject.SetActive(false);
        levelMenuTransform.gameObject.SetActive(true);
        levelMenuTransform.GetComponent<BLevelMenuPage>().StartMenuAnimation();
        homeBlackCover.DOFade(0f, 0.8f);
        yield return new WaitForSeconds(0.8f);
        homeBlackCover.gameObject.SetActive(false);
    }

    public void InfoButtonTapped()
    {
        aboutusTransform.gameObject.SetActive(true);
        // Alpha is set to 0 first, so the panel always fades in from transparent.
        aboutusTransform.GetComponent<CanvasGroup>().alpha = 0;
        aboutusTransform.GetComponent<CanvasGroup>().DOFade(1, 0.4f);
    }

    public void InfoButtonCloseTapped()
    {
        aboutusTransform.GetComponent<CanvasGroup>().DOFade(0, 0.4f).OnComplete(() =>
        {
            aboutusTransform.gameObject.SetActive(false);
        });
    }


    public void FBButtonTapped()
    {
        // Opens a fixed social page in the browser; the two methods below do the same for other
        // pages.
        Application.OpenURL("http://www.facebook.com/elrivik");
    }

    public void TWButtonTapped()
    {
        Application.OpenURL("http://www.twitter.com/elrivik");
    }

    public void WeiboButtonTapped()
    {
        Application.OpenURL("http://weibo.com/u/1000000001");
    }


    public void BlackLayerFadeFromTransformTo(Transform f, Transform t, float dur)
    {
        homeBlackCover.gameObject.SetActive(true);
        homeBlackCover.color = new Color(0, 0, 0, 0);
        // The cover fades in over half of dur but always fades out over 0.8 seconds: dur 1 gives
        // 0.5 in and 0.8 out, and the swap from f to t happens while the screen is black.
        homeBlackCover.DOFade(1f, dur / 2).OnComplete(() =>
        {
            f.gameObject.SetActive(false);
            t.gameObject.SetActive(true);
            homeBlackCover.DOFade(0f, 0.8f).OnComplete(() =>
            {
                homeBlackCover.gameObject.SetActive(false);
            });
        });
    }
    #endregion


    // Update is called once per frame
    void Update()
    {

    }

    public void LanguageChanged()
    {
        // Dropdown indexes 0, 1 and 2 choose English, Chinese and ChineseT; any other index
        // changes nothing.
        if (dropdownLanguageSelector.value == 0)
        {
            BLogicController.Instance.ChangeLanguageToEnglish();
        }
        else if (dropdownLanguageSelector.value == 1)
        {
            BLogicController.Instance.ChangeLanguageToChinese();
        }
        else if (dropdownLanguageSelector.value == 2)
        {
            BLogicController.Instance.ChangeLanguageToChineseT();
        }




    }






}
