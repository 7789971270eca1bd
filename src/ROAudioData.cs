using UnityEngine;

/// <summary>
/// The game's sound clips, played through ROHelper.PlayClipAtPoint.
/// </summary>
public class ROAudioData : MonoBehaviour
{
    public static ROAudioData Instance;

    public AudioClip buttonSound;
    public AudioClip rotateStart;
    public AudioClip rotate;
    public AudioClip magicGrabBoxAppear;
    public AudioClip magicGrabBoxMove;
    public float volume = 1f;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Plays clip once at this object's position; a clip left unset plays nothing.
    /// </summary>
    public void PlaySound(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        ROHelper.PlayClipAtPoint(clip, transform.position, volume);
    }
}
