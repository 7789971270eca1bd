/*
 * Sets a Text component's font size once at start: special_fontsize if the current Lean
 * Localization language is listed in languages, otherwise defalt_fontsize.
 */
using UnityEngine;
using Lean.Localization;

using System.Collections.Generic;

public class BChangeFontWithLanguage : MonoBehaviour {

    public int defalt_fontsize;

    public int special_fontsize;

    public List<string> languages;

    protected UnityEngine.UI.Text text;

    void Start()
    {
        text = gameObject.GetComponent<UnityEngine.UI.Text>();

        if (text != null)
        {
            // An empty list leaves the size unchanged; a match stops the loop and overrides any
            // default set by earlier entries.
            foreach (string lan in languages)
            {

                if (lan == LeanLocalization.CurrentLanguage)
                {
                    text.fontSize = special_fontsize;
                    break;
                }
                else
                {
                    text.fontSize = defalt_fontsize;
                }
            }
        }
    }
}
