using UnityEngine;

/// <summary>
/// Raises the quality level once at start when the current resolution is at least 1080 pixels wide;
/// lower resolutions keep their level.
/// </summary>
public class ROImageQualityController : MonoBehaviour
{

    void Start()
    {

        print("quality change is level 2,half res");
        if (Screen.currentResolution.width >= 1080 && QualitySettings.GetQualityLevel() != 3)
        {
            QualitySettings.SetQualityLevel(3, false);
            print("quality change to level 3,full res");
            //full res
        }

    }
    void Update()
    {

    }
}
