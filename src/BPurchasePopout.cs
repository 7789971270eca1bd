/*
 * Fills a purchase popup's texts from the translation lookup and picks a price label: a dollar
 * default, a yuan label for the codes "Chinese" and "ChineseT", then any different price stored
 * under the PlayerPrefs key "price".
 */
using UnityEngine;
using UnityEngine.UI;

public class BPurchasePopout : MonoBehaviour
{
	public Text titleText;
	public Text msgText;
	public Text upgradeText;
	public Text priceText;
    const string SKU = "unlock_levels";

	// Use this for initialization
	void Start()
	{
		titleText.text = BLogicController.GetTranslation("PURCHASE_TEXT");
		msgText.text = BLogicController.GetTranslation("UPGRADE_CONTENT");
		upgradeText.text = BLogicController.GetTranslation("UPGRADE_NOW");
		priceText.text = "$1.99";
		if (BLogicController.Instance.currentLanguage == "Chinese")
		{
			priceText.text = "¥3元";
		}
		else if (BLogicController.Instance.currentLanguage == "ChineseT")
		{
			priceText.text = "¥3元";
		}

		refreshPrice();
	}

	public void refreshPrice()
	{
		// The text set in Start stays when the stored price still equals the default.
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
        // This only stores the price; the label changes the next time refreshPrice runs.
        PlayerPrefs.SetString("price", price);
    }
}
