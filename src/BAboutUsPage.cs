/*
 * Lays out the social-media buttons on the About Us page once, at Start, based on the device's
 * system language. Chinese (simplified or traditional) shows a third Weibo button, and other
 * languages hide it and re-center the remaining two.
 */
using UnityEngine;

public class BAboutUsPage : MonoBehaviour
{
    public Transform fbButton;
    public Transform twButton;
    public Transform weiboButton;

    void Start()
    {
        RefreshLanguage();
    }

    void RefreshLanguage()
    {
        // With three buttons they sit at x = -139, 0 and 139, and with two they sit at x = -80 and
        // 80, all at y = -195 in anchored coordinates.
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified
            || Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            weiboButton.gameObject.SetActive(true);
            weiboButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(139, -195);

            twButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -195);
            fbButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-139, -195);
        } else
        {
            weiboButton.gameObject.SetActive(false);
            twButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(80, -195);
            fbButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80, -195);
        }
    }
    
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
