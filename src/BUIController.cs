using UnityEngine;

/// <summary>
/// The level scene's UI root ("Root/UIRoot"): camera orbit, rotate hint, game UI layer and the
/// way back to the menu.
/// </summary>
public class BUIController : MonoBehaviour
{
    public static BUIController Instance;

    public BCameraPan camPan;
    public Transform grabRotater;
    public Transform gameUILayer;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Back to the home screen ("Splash"), which opens the level menu at once because of
    /// goBackToMenu.
    /// </summary>
    public void MenuButtonTapped()
    {
        BLogicController.Instance.goBackToMenu = true;
        Application.LoadLevel("Splash");
    }
}
