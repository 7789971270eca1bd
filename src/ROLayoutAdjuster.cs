using UnityEngine;

/// <summary>
/// Runs once at start; later screen changes are not applied.
/// </summary>
public class ROLayoutAdjuster : MonoBehaviour
{
    public bool autoAdjust = true;
    public bool adjustSize = true;
    public bool adjustPos = true;
    // Use this for initialization
    void Start()
    {
        if (autoAdjust)
        {

            if (adjustSize)
            {
                // Scale and position use the same 0.56 width-to-height limit, so both shrink by
                // the same factor.
                ROHelper.ScaleByScreenRatio(transform);
            }
            // Position is only changed on UI objects that have a RectTransform.
            if (adjustPos && GetComponent<RectTransform>())
            {
                ROHelper.PlaceByScreenRatio(GetComponent<RectTransform>());
            }
        }
    }
}
