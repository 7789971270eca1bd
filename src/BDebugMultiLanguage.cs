/*
 * Switches the Lean Localization language to a fixed name and copies it into BLogicController's
 * currentLanguage, so scripts that read that field see the same language. Each public method
 * covers one language and follows the same two steps.
 */
using UnityEngine;
using Lean.Localization;

public class BDebugMultiLanguage : MonoBehaviour {
    
    public void changeToEnglish()
    {
        LeanLocalization.CurrentLanguage = "English";
        // The stored value is read back from LeanLocalization, not taken from the literal, so it
        // matches whatever the library holds after the assignment.
        BLogicController.Instance.currentLanguage = LeanLocalization.CurrentLanguage;
    }

    public void changeToChinese()
    {
        LeanLocalization.CurrentLanguage = "Chinese";
        BLogicController.Instance.currentLanguage = LeanLocalization.CurrentLanguage;
    }

    public void changeToChineseT()
    {
        // The name ChineseT must match the string BShowNextKoeanText compares against to enable
        // next_cnt and the larger font.
        LeanLocalization.CurrentLanguage = "ChineseT";
        BLogicController.Instance.currentLanguage = LeanLocalization.CurrentLanguage;
    }

    public void changeToRussian()
    {
        LeanLocalization.CurrentLanguage = "Russian";
        BLogicController.Instance.currentLanguage = LeanLocalization.CurrentLanguage;
    }
    public void changeToJapanese()
    {
        LeanLocalization.CurrentLanguage = "Japanese";
        BLogicController.Instance.currentLanguage = LeanLocalization.CurrentLanguage;
    }
    public void changeToFrench()
    {
        LeanLocalization.CurrentLanguage = "French";
        BLogicController.Instance.currentLanguage = LeanLocalization.CurrentLanguage;
    }
    public void changeToSpanish()
    {
        LeanLocalization.CurrentLanguage = "Spanish";
        BLogicController.Instance.currentLanguage = LeanLocalization.CurrentLanguage;
    }
    public void changeToKorean()
    {
        LeanLocalization.CurrentLanguage = "Korean";
        BLogicController.Instance.currentLanguage = LeanLocalization.CurrentLanguage;
    }
}
