/*
 * Keeps the PBStyle2 steps but holds the next button's collider off from setup until the end
 * animation begins, so the button cannot be tapped mid-game. SetupStyle must therefore run before
 * ShowEndAnimation for the button to end up usable. Camera changes, materials and success handling
 * repeat the base class.
 */
using UnityEngine;
using System.Collections.Generic;

public class PBStyle3 : PBStyle2 {

	// Use this for initialization
	void Awake () {
	
	}

	public override void SetupStyle()
	{
		nextButton.GetComponent<tk2dButton>().targetObject = BChessGameController.Instance.gameObject;
		if (shouldBloom)BChessGameController.Instance.bloomEffect.enabled = true;
		BChessGameController.Instance.snowingParticle.gameObject.SetActive(false);


		BChessGameController.Instance.chessBoardBase.chessboardTrasform.GetComponent<MeshRenderer>().material.color = boardColor;

		// style 3 uses 2's tappable objects
		style2Boxes = new List<PBTapObject>(BChessGameController.Instance.rootAnimator.transform.GetComponentsInChildren<PBTapObject> ());


		print ("getting style2Boxes" + style2Boxes.Count);
		// Disabling the collider blocks taps on the next button while play continues.
		nextButton.GetComponent<BoxCollider> ().enabled = false;

	}

	public override void CameraChanged(){
		int MAX = 3;
		// rand is 0, 1 or 2, since the int overload of Random.Range excludes MAX.
		int rand = Random.Range (0, MAX);
		List<PBTapObject> newList = new List<PBTapObject> (BChessGameController.Instance.style2.style2Boxes);
		newList = ROHelper.Shuffle (newList);
		newList.RemoveAll (x => x.isUp == true);
		if (rand > 0) {
			for(int i = 0; i < rand; i++){
				if (newList.Count > i) {
					newList [i].GoUp ();
				}
			}
		}
	}

	public override void ModifyTopMaterial(Material m){

		m.mainTexture = style2TextureForTops;
	}

	public override void ModifyBottomMaterial(Material m){
	}

	public override void OnGameSuccess()
	{
		Vector3 currentCamRotation = BUIController.Instance.camPan.transform.rotation.eulerAngles;
		Vector3 currrentEuler = nextButton.rotation.eulerAngles;
		// Yaw becomes the camera pan's plus 45 degrees, and x and z tilt are kept.
		nextButton.rotation = Quaternion.Euler(new Vector3(currrentEuler.x, currentCamRotation.y + 45, currrentEuler.z));

	}


	public override void ShowEndAnimation()
	{

		style2TreeAnimation.gameObject.SetActive(true);
		style2TreeAnimation.Play(animationName);
		// Restores the collider turned off in SetupStyle, so the button responds only once the
		// tree clip has started.
		nextButton.GetComponent<BoxCollider> ().enabled = true;

	}
	// Update is called once per frame
	void Update () {
	
	}
}
