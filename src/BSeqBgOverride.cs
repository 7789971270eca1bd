/*
 * Recolours the sequence panel by the current style. The background always becomes black at alpha
 * 153. Styles 1–4 each set text, panel and arrow colours, style 5 changes only the text, and any
 * other style keeps the colours set in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class BSeqBgOverride : MonoBehaviour {

	public Image seqBg;
	public Text seqText;
	public Image seqPanelBg;
	public Image arrow;
	// Use this for initialization
	void Start () {
		seqBg.color = new Color32 (0, 0, 0, 153);

		if (BLogicController.Instance.GetCurrentStyle () == 1) {
			seqText.color = new Color32 (255, 255, 255, 255);
			seqPanelBg.color = new Color32 (255, 255, 255, 255);
			arrow.color = new Color32 (0, 0, 0, 255);
		} else if (BLogicController.Instance.GetCurrentStyle () == 2) {
			seqText.color = new Color32 (255, 255, 255, 255);
			seqPanelBg.color = new Color32 (182, 138, 138, 182);
			arrow.color = new Color32 (142,46,73, 255);
		} else if (BLogicController.Instance.GetCurrentStyle () == 3) {
			seqText.color = new Color32 (253, 172, 63, 255);
			seqPanelBg.color = new Color32 (255, 255, 255, 93);
			arrow.color = new Color32 (253, 172, 63, 255);
		} else if (BLogicController.Instance.GetCurrentStyle () == 4) {
			seqText.color = new Color32 (254, 214, 89, 255);
			seqPanelBg.color = new Color32 (206, 185, 153, 165);
			arrow.color = new Color32 (63, 63, 63, 255);
		} else if (BLogicController.Instance.GetCurrentStyle () == 5) {
			seqText.color = new Color32 (162, 255, 246, 255);
		}

	}

}
