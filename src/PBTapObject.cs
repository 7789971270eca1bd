using UnityEngine;
using DG.Tweening;

/// <summary>
/// A box of the style 2 / 3 scenery that rises once when the camera turns.
/// </summary>
public class PBTapObject : MonoBehaviour
{
    public bool isUp;
    public float upDistance = 1f;
    public float upDuration = 0.5f;

    /// <summary>
    /// Raises the object by upDistance and marks it up; an object already up stays where it is.
    /// </summary>
    public void GoUp()
    {
        if (isUp)
        {
            return;
        }
        isUp = true;
        transform.DOLocalMoveY(upDistance, upDuration).SetRelative().SetEase(Ease.OutBack);
    }
}
