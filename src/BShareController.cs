/*
 * Hides its own object on start and picks a share background by style. The share button sends
 * translated text with the store link and the stored screenshot path to the native Android share
 * bridge.
 */
using UnityEngine;
using UnityEngine.UI;

public class BShareController : MonoBehaviour {

	public Image shareImg;
	public Sprite[] shareBg;
	// Use this for initialization
	void Start () {
		// Deactivating the object does not stop the rest of this method, so the sprite is still
		// assigned.
		gameObject.SetActive (false);
		if (BLogicController.Instance.GetCurrentStyle() == 1)
		{
			// Style n uses shareBg[n-1], so style 5 needs at least five sprites. Any other style
			// keeps the current sprite.
			shareImg.sprite = shareBg[0];
		}
		else if (BLogicController.Instance.GetCurrentStyle() == 2)
		{
			shareImg.sprite = shareBg[1];
		}
		else if (BLogicController.Instance.GetCurrentStyle() == 3)
		{
			shareImg.sprite = shareBg[2];
		}
		else if (BLogicController.Instance.GetCurrentStyle() == 4)
		{
			shareImg.sprite = shareBg[3];
		}
		else if (BLogicController.Instance.GetCurrentStyle() == 5)
		{
			shareImg.sprite = shareBg[4];
		}
	}

	public void ShareButtonTapped() {
		string imagePath = BLogicController.Instance.screenShotPath;
		string shareText = BLogicController.GetTranslation("SHARE_TEXT");
		// The link is appended directly to the translated text, with no separator added.
		shareText += "https://play.google.com/store/apps/details?id=com.example.puzzleblocks";
		string shareTitle = "Share";
		PersistentSingleton<RONativeBridge>.Instance.shareToAndroid(shareText, shareTitle, imagePath);
	}
}
