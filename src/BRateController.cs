/*
 * Shows a five-star rating. Tapping a star fills that many stars and stores the count. rateTheGame
 * then opens the store page for 4 or 5 stars and a mail link for anything lower.
 */
using UnityEngine;
using UnityEngine.UI;

public class BRateController : MonoBehaviour {

	public Sprite rateStarEmptySprite;
	public Sprite rateStarSprite;
	public Image star1;
	public Image star2;
	public Image star3;
	public Image star4;
	public Image star5;

	public int rateStarNum = 0;
	
	void Start () {
		rateStarNum = 0;
		showStar (0);
	}
		
	/// <summary>
	/// Star k is filled when starNum ≥ k. For example, 3 fills stars 1–3 and leaves 4–5 empty.
	/// Values of 0 or less empty every star, and 5 or more fill all of them.
	/// </summary>
	public void showStar(int starNum) {
		rateStarNum = starNum;
		star1.sprite = starNum >= 1 ? rateStarSprite : rateStarEmptySprite;
		star2.sprite = starNum >= 2 ? rateStarSprite : rateStarEmptySprite;
		star3.sprite = starNum >= 3 ? rateStarSprite : rateStarEmptySprite;
		star4.sprite = starNum >= 4 ? rateStarSprite : rateStarEmptySprite;
		star5.sprite = starNum >= 5 ? rateStarSprite : rateStarEmptySprite;
	}

	public void starButtonTapped(int index) {
		showStar(index);
	}

	public void rateTheGame() {
		if (rateStarNum >= 4) {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzleblocks");
		} else {
			Application.OpenURL("mailto:game@studio.example");
		}
	}


}
