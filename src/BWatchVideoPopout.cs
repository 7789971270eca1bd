/*
 * Sets up a popup that offers a rewarded video or, once no watches remain, a purchase. Start
 * writes "remain/total" from BLogicController's counts and chooses the confirm sprite to match.
 * The price label follows the same rules as the purchase popup and uses the same PlayerPrefs key,
 * "price".
 */
using UnityEngine;
using UnityEngine.UI;

public class BWatchVideoPopout : MonoBehaviour
{
	public Text titleText;
	public Text msgText;
	public Text priceText;
    const string SKU = "unlock_levels";

	public Image confirmBg;
	public Sprite sp_video;
	public Sprite sp_purchase;

    // Use this for initialization
    void Start()
	{
		var remain = BLogicController.Instance.GetRemainWatchVideoTimes();
		var total = BLogicController.Instance.GetWatchVideoMaxTimes();
		titleText.text = BLogicController.GetTranslation("WATCH_VIDEO_TEXT");
		msgText.text = BLogicController.GetTranslation("WATCH_VIDEO_TIMES") + " " + remain + "/" + total + ".";
		priceText.text = "$1.99";

		if (BLogicController.Instance.currentLanguage == "Chinese")
		{
			priceText.text = "¥3元";
		}
		else if (BLogicController.Instance.currentLanguage == "ChineseT")
		{
			priceText.text = "¥3元";
		}
		
		// A count of zero or below, as in 0/3, switches to the purchase sprite and shows the
		// price. Any positive count shows the video sprite and hides the price.
		if (remain <= 0) {
            confirmBg.sprite = sp_purchase;
            priceText.gameObject.SetActive(true);
			refreshPrice();
		} else {
            confirmBg.sprite = sp_video;
            priceText.gameObject.SetActive(false);
		}

	}

    public void refreshPrice()
    {
        if (PlayerPrefs.GetString("price", "$1.99") == "$1.99")
        {
        }
        else
        {
            priceText.text = PlayerPrefs.GetString("price", "$1.99");
        }

    }

    public void GetPriceCallBack(string price)
    {
        PlayerPrefs.SetString("price", price);
    }
}
