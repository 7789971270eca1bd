/*
 * Scales an underline's width by the current language: width_en when the language is exactly
 * "English", and width_cn for every other language.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BTextUnderline : MonoBehaviour {
	public Text underline;
    public float width_cn = 1;
    public float width_en = 1;
    // Use this for initialization
    void Start ()
    {
        if (BLogicController.Instance.currentLanguage == "English")
        {          
            // The z scale is set to 0 in both branches.
            underline.transform.localScale = new Vector3(width_en, 1, 0);
        }
        else
        {
            underline.transform.localScale = new Vector3(width_cn, 1, 0);
        }
    }
}
