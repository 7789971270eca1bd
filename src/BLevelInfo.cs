using UnityEngine;

/// <summary>
/// One level of a scene: its board size, its visual style (1 to 5) and the card art the level menu
/// shows for it.
/// </summary>
[System.Serializable]
public class BLevelInfo
{
    public int boardSizeX;
    public int style;
    public Sprite cardImageSprite;
    public Sprite cardPlayedImageSprite;
    public Sprite cardLockedImageSprite;
}
