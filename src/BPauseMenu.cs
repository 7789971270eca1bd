/*
 * On start, recentres the pause text when the screen is landscape, and shows the reading-steps
 * panel only for early levels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class BPauseMenu : MonoBehaviour {
    public Transform blackOverlay;
    public Image musicButton,efxButton;
    public Button menuButton,homeButton,freshButton;
    public Transform pauseTextParent, howtoreadSteps;
    void Start () {
        Vector2 canvasSize=ROHelper.GetUIRootCanvasSize(pauseTextParent.transform);
        // A canvas wider than tall counts as landscape.
        if(canvasSize.x>canvasSize.y){
            pauseTextParent.transform.localPosition=new Vector3(0,0,0);
        }
        // Level 8 shows the steps; level 9 and above hide them.
        if (BLogicController.Instance.CurrentLevel() < 9) {
            howtoreadSteps.gameObject.SetActive (true);
        } else {
            howtoreadSteps.gameObject.SetActive (false);

        }
    }

    void Update () {

    }

}
