/*
 * Drives a level-selection menu. SetupCards builds one card and one indicator dot per level of the
 * first scene entry, with connecting lines between the dots. EnterSceneTapped swaps the small
 * scene for the large one, fades in the submenu, and only then sets canInteractWithCards, which
 * gates all tap handling in Update. When the snapping scroller reports a new index,
 * REC_ScrollRectChangeToIndex recolours the dots and FocusOnObject moves the scene camera. In
 * Update, tapping the centred, settled card loads that level; tapping any other card makes the
 * scroller snap to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BMenuUIScript : MonoBehaviour
{
	public Transform submenu;
	public Transform topmenu;
	public Transform smallSceneObject;
	public Transform largeSceneObject;
	public Transform smallSceneObjects;

	public ScrollRectSnap cardsScrollRectSnap;
	public Transform cardsScrollContent;
	public Transform indicatorsParent;

	public Camera canvasCamera;
	public Camera sceneCamera;

	/// <summary>
	/// Stays false until the enter-scene coroutine finishes, so taps made before the submenu
	/// appears are ignored.
	/// </summary>
	bool canInteractWithCards = false;
	/// <summary>
	/// Pairs each release with a press seen while interaction was enabled, so a press made before
	/// enabling cannot count as a tap.
	/// </summary>
	bool hasTouchDownCards = false;
	private Vector3 lastTouchPosition;

	public Transform cardTemplate;
	public Transform indicatorTemplate;
	public Transform indicatorLineTemplate;

	/// <summary>
	/// Holds only the dots, not the connecting lines, so entry i always matches card and level i.
	/// </summary>
	public List<Transform> indicators;

	// Use this for initialization
	void Start ()
	{

		SetupCards ();
	}

	public void EnterSceneTapped ()
	{
		StartCoroutine (IEEnterSceneTapped ());
	}

	/// <summary>
	/// The small object grows to full scale over 0.5 s, and the swap to the large object waits for
	/// that scale. The submenu fades from 0 to 1 over 0.8 s, and cards become tappable 0.1 s into
	/// the fade, before it ends.
	/// </summary>
	IEnumerator IEEnterSceneTapped ()
	{
		topmenu.gameObject.SetActive (false);
		smallSceneObject.transform.DOScale (new Vector3 (1, 1, 1), 0.5f);
		
		yield return new WaitForSeconds (0.5f);
		smallSceneObjects.gameObject.SetActive (false);
		smallSceneObject.gameObject.SetActive (false);
		largeSceneObject.gameObject.SetActive (true);
		submenu.gameObject.SetActive (true);
		
		CanvasGroup cv = submenu.GetComponent<CanvasGroup> ();
		cv.alpha = 0;
		cv.DOFade (1, 0.8f);
		yield return new WaitForSeconds (0.1f);
		canInteractWithCards = true;
	}

	public void EnterLevelTapped (Button b)
	{
		// The level comes from the button's position among its siblings, so the buttons must sit
		// in level order under their parent.
		int levelIndex = b.transform.GetSiblingIndex ();
		//select level
		BLogicController.Instance.SetCurrentLevel (levelIndex);

		//go to level
		BLogicController.Instance.loadLevelFromLevelIndex = true;
		Application.LoadLevel ("chessboard");
	}

	public void SetupCards ()
	{
		//get how many levels
		int levelCount = BLogicController.Instance.seneInfos [0].levelInfos.Count;
		// Card i is placed at x = 327.6 + 200·i, so card 2 sits at 727.6.
		Vector3 firstCardPosition = new Vector3 (327.6f, -8.5f, 0f);
		float itemWidth = 200f;
		//generate indicator bar and cards one by one
		for (int i = 0; i < levelCount; i++) {
			Transform newCard = Instantiate (cardTemplate);
			// Latest is checked before unlocked, so the latest level shows its own sprite even if
			// it also counts as unlocked.
			if (BLogicController.Instance.IsLevelLatest (0, i)) {
				newCard.Find ("card").GetComponent<Image> ().sprite = BLogicController.Instance.seneInfos [0].levelInfos [i].cardImageSprite;
			} else if (BLogicController.Instance.IsLevelUnlocked (0, i)) {
				newCard.Find ("card").GetComponent<Image> ().sprite = BLogicController.Instance.seneInfos [0].levelInfos [i].cardPlayedImageSprite;
			} else {
				newCard.Find ("card").GetComponent<Image> ().sprite = BLogicController.Instance.seneInfos [0].levelInfos [i].cardLockedImageSprite;
			}
			newCard.parent = cardsScrollContent;
			newCard.localScale = Vector3.one;
			//fix the position
			newCard.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (firstCardPosition.x + i * itemWidth, firstCardPosition.y, 0);
		}


		float indicatorSize = 50f;
		// The dots are centred on zero. For 4 levels, startXPosition = -100 and the dots sit at
		// -75, -25, 25 and 75.
		float startXPosition = -(levelCount * indicatorSize) / 2;
		for (int i = 0; i < levelCount; i++) {

			//the dot
			Transform newIndicator = Instantiate (indicatorTemplate);
			newIndicator.parent = indicatorsParent;
			newIndicator.localScale = Vector3.one;
			newIndicator.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 (startXPosition + indicatorSize * i + indicatorSize / 2, 0, 0);
			this.indicators.Add (newIndicator);

			//ths line between dots
			if (i != levelCount - 1) {
				Transform newLineIndicator = Instantiate (indicatorLineTemplate);
				newLineIndicator.parent = indicatorsParent;
				newLineIndicator.localScale = Vector3.one;
				// Each line sits at the midpoint of dots i and i+1; with 4 levels the first line
				// is at -50. No line follows the last dot.
				newLineIndicator.GetComponent<RectTransform> ().anchoredPosition3D = new Vector3 ((startXPosition + indicatorSize * i + indicatorSize / 2 + startXPosition + indicatorSize * (i + 1) + indicatorSize / 2) / 2, 0, 0);
			}
		}

		//fix the scroller
		cardsScrollRectSnap.RefreshChildren ();
		// The scroller is refreshed only after all cards exist, so it sees every new child.
		cardsScrollRectSnap.UpdateIndex (true);
	}

	public void REC_ScrollRectChangeToIndex (int index)
	{
		// Over 0.3 s the selected dot tweens to opaque white and every other dot to grey at alpha
		// 141/255.
		for (int i = 0; i < indicators.Count; i++) {
			if (i == index) {
				indicators [i].GetComponent<Image> ().DOColor (new Color (1f, 1f, 1f, 1f), 0.3f);
			} else {
				indicators [i].GetComponent<Image> ().DOColor (new Color (167f / 255, 167f / 255, 167f / 255, (141f / 255)), 0.3f);
			}
		}

		FocusOnObject (index);
	}

	public void FocusOnObject (int index)
	{
		// Indexes above 4 reuse entry 4, so both lists on the building must hold at least min(4,
		// index)+1 entries.
		int correctIndex = Mathf.Min (4, index);
		BBlockBuilding building = largeSceneObject.GetComponent<BBlockBuilding> ();

		Transform focuseTransform = building.focusObjects [correctIndex];
		Transform focusCameraTransform = building.focusCameraPositions [correctIndex];
		float orthoSize = 2.61f;
		// Index 0 moves and rotates the camera to the stored pose with ortho size 6.3. Other
		// indexes leave the camera in place, turn it to look at the object and zoom to 2.61. All
		// tweens take 1 s.
		if (index == 0) {
			orthoSize = 6.3f;
			sceneCamera.transform.DOMove (focusCameraTransform.position, 1f);
			sceneCamera.transform.DORotate (focusCameraTransform.rotation.eulerAngles, 1f);
		} else {
			sceneCamera.transform.DOLookAt (focuseTransform.position, 1f);
		}
			
		sceneCamera.GetComponent<Camera> ().DOOrthoSize (orthoSize, 1f);
	}

	// Update is called once per frame
	public void Update ()
	{
		if (canInteractWithCards) {
			if (!hasTouchDownCards && Input.GetMouseButtonDown (0)) {
				hasTouchDownCards = true;
				lastTouchPosition = Input.mousePosition;
			}

			if (hasTouchDownCards && Input.GetMouseButtonUp (0)) {
				hasTouchDownCards = false;
				//just a tap
				if (Vector3.Distance (lastTouchPosition, Input.mousePosition) < 3f) {
					//loop all children and check isInRect
					
					for (int i = 0; i < cardsScrollContent.childCount; i++) {
						RectTransform rect = cardsScrollContent.GetChild (i).GetComponent<RectTransform> ();
						if (RectTransformUtility.RectangleContainsScreenPoint (rect, Input.mousePosition, canvasCamera)) {
							//the center card got clicked
							if (!cardsScrollRectSnap.LerpH && cardsScrollRectSnap.tarIndex == i) {
								//select level 
								BLogicController.Instance.SetCurrentLevel (cardsScrollRectSnap.tarIndex);
								//go to level
								Application.LoadLevel (1);
							} else {
								//go to that card
								cardsScrollRectSnap.tarIndex = i;
								// Setting the target and calling DragEnd makes the scroller snap
								// to the tapped card, as if a drag had ended there.
								cardsScrollRectSnap.isMovingByButton = true;
								cardsScrollRectSnap.DragEnd ();
							}
						}
					}
				}
			}
		}
			
	}
}
