/*
 * Reads the language stored in BLogicController and shows next_koean only for Korean and next_cnt
 * only for ChineseT. It sets the text size to 50 for English, Chinese and ChineseT and to 23 for
 * any other language.
 */
using UnityEngine;
using TMPro;
public class BShowNextKoeanText : MonoBehaviour {
    public Transform next_koean;
    public TextMeshPro text;

    public Transform next_cnt;
    /// <summary>
    /// This runs once, so a later language change is not reflected here.
    /// </summary>
    void Start()
    {
        if(BLogicController.Instance.currentLanguage == "Korean")
        {
            next_koean.gameObject.SetActive(true);
        }
        else 
        {
            next_koean.gameObject.SetActive(false);
        }


        if (BLogicController.Instance.currentLanguage == "ChineseT")
        {
            next_cnt.gameObject.SetActive(true);
        }
        else
        {
            next_cnt.gameObject.SetActive(false);
        }

        if(BLogicController.Instance.currentLanguage == "English" ||
            BLogicController.Instance.currentLanguage == "Chinese" || BLogicController.Instance.currentLanguage == "ChineseT")
        {
            text.fontSize = 50;
        }
        else
        {
            text.fontSize = 23;
        }
    }
}
