using UnityEngine;
using DG.Tweening;

/// <summary>
/// The home screen's level menu page.
/// </summary>
public class BLevelMenuPage : MonoBehaviour
{
    public float fadeDuration = 0.8f;

    /// <summary>
    /// Brings the page in: its CanvasGroup fades from 0 to 1.
    /// </summary>
    public void StartMenuAnimation()
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        group.DOKill();
        group.alpha = 0;
        group.DOFade(1, fadeDuration);
    }
}
