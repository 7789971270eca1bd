/*
 * Shows this object only when LeanLocalization's current language appears in the languages list,
 * checked once in Awake, and moves it down 20 units for Japanese.
 */
using Lean.Localization;
using System.Collections.Generic;
using UnityEngine;

public class BActiveWithLanguage : MonoBehaviour
{
    public List<string> languages;

    void Awake()
    {
        foreach (var l in languages)
        {
            if (l == LeanLocalization.CurrentLanguage)
            {
                gameObject.SetActive(true);

                if (LeanLocalization.CurrentLanguage == "Japanese")
                {
                    gameObject.transform.localPosition -= new Vector3(0, 20, 0);
                }

                break;
            }
            // Runs for each entry that does not match, so an empty list leaves the active state
            // untouched.
            gameObject.SetActive(false);
        }
    }

    void Update()
    {

    }
    
}
