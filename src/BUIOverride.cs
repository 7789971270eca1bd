/*
 * Restyles in-game buttons by the current style. Styles 3, 4 and 5 switch on replacement of the
 * rotate graphics with a per-style tint; styles 1, 2 and any others leave everything as it is.
 * refreshUI applies the chosen sprites and colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class BUIOverride : MonoBehaviour {

	public Image menuImg;
	public Image replayImg;
	public Image rotateImg;
	public Image rotateImg2;
	public SpriteRenderer rotateSpriteRenderer;

	public Sprite menuSp;
	public Sprite replaySp;
	public Sprite rotateSp;
	public Sprite rotateSp2;

	/// <summary>
	/// Start sets these flags, and refreshUI reads them, so refreshUI must run after Start for the
	/// style to take effect.
	/// </summary>
	private bool isReplaceMenuImg;
	private bool isReplaceReplayImg;
	private bool isReplaceRotateImg;

	private Color ui_color;


	void Start () {
	
		if (BLogicController.Instance.GetCurrentStyle () == 1 || BLogicController.Instance.GetCurrentStyle () == 2) {
			isReplaceMenuImg = false;
			isReplaceReplayImg = false;
			isReplaceRotateImg = false;
		} else if (BLogicController.Instance.GetCurrentStyle () == 3) {
			isReplaceMenuImg = false;
			isReplaceReplayImg = false;
			isReplaceRotateImg = true;

			// ui_color is set only in branches that enable a replacement, so it is always assigned
			// before refreshUI uses it.
			ui_color = new Color32(253,197,65,255);
		} else if (BLogicController.Instance.GetCurrentStyle () == 4) {
			isReplaceMenuImg = false;
			isReplaceReplayImg = false;
			isReplaceRotateImg = true;

			ui_color = new Color32(130,115,117,255);
		} else if (BLogicController.Instance.GetCurrentStyle () == 5) {
			isReplaceMenuImg = false;
			isReplaceReplayImg = false;
			isReplaceRotateImg = true;

			ui_color = new Color32(85,181,171,255);
		}  else {
			isReplaceMenuImg = false;
			isReplaceReplayImg = false;
			isReplaceRotateImg = false;
		}

		refreshUI ();
	}

	public void refreshUI() {


		// Each target is optional; Unity's object truth test skips fields that are unassigned or
		// destroyed.
		if (isReplaceMenuImg && menuImg) {
			menuImg.sprite = menuSp;
			menuImg.color = ui_color;
		}

		if (isReplaceReplayImg && replayImg) {
			replayImg.sprite = replaySp;
			replayImg.color = ui_color;
		}

		if (isReplaceRotateImg && rotateImg) {
			rotateImg.sprite = rotateSp;
			rotateImg.color = ui_color;
		}

		if (isReplaceRotateImg && rotateImg2) {
			rotateImg2.sprite = rotateSp2;
			rotateImg2.color = ui_color;
		}

		// The sprite renderer is only tinted; its sprite is not changed.
		if (isReplaceRotateImg && rotateSpriteRenderer) {
			rotateSpriteRenderer.color = ui_color;
		}
	}

}
