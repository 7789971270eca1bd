/*
 * Holds the scene hooks for one visual style. SetupStyle points the next button at the game
 * controller, sets bloom, snow and board colour, and gathers the tap objects under the root
 * animator. CameraChanged then raises up to two of the gathered boxes that are still down, chosen
 * at random. Top materials get a shared texture, and the next button turns toward the camera pan
 * on success. The end animation shows the tree and plays its clip, and derived styles can override
 * each step.
 */
using UnityEngine;
using System.Collections.Generic;

public class PBStyle2 : MonoBehaviour {

    public Transform nextButton;
    public GameObject style2BlastEffectPrefab;
    public Animation style2TreeAnimation;
    public Texture2D style2TextureForTops;

	public List<PBTapObject> style2Boxes;
	public Color boardColor = new Color(141f/255f, 141f/255f ,141f/255f, 255f/255f);
	public bool shouldBloom = true;

	public Color bottomImageMatchedColor;
    public Color bottomImageNotMatchedColor;
	public string animationName = "treeGrow";


    void Awake()
    {
    }

    public virtual void SetupStyle()
    {
        nextButton.GetComponent<tk2dButton>().targetObject = BChessGameController.Instance.gameObject;
        if (shouldBloom)BChessGameController.Instance.bloomEffect.enabled = true;
        BChessGameController.Instance.snowingParticle.gameObject.SetActive(false);


        BChessGameController.Instance.chessBoardBase.chessboardTrasform.GetComponent<MeshRenderer>().material.color = boardColor;
		// Without the includeInactive argument, GetComponentsInChildren skips inactive objects, so
		// only boxes active at setup are collected.
		style2Boxes = new List<PBTapObject>(BChessGameController.Instance.rootAnimator.transform.GetComponentsInChildren<PBTapObject> ());
		print ("getting style2Boxes" + style2Boxes.Count);
    }

	public virtual void CameraChanged(){
		int MAX = 3;
		// The int overload of Random.Range excludes MAX, so rand is 0, 1 or 2, and on 0 nothing
		// rises.
		int rand = Random.Range (0, MAX);
		// Copies the list held by the controller's style2, not this instance's, so shuffling and
		// removing leave the stored list untouched.
		List<PBTapObject> newList = new List<PBTapObject> (BChessGameController.Instance.style2.style2Boxes);
		newList = ROHelper.Shuffle (newList);
		newList.RemoveAll (x => x.isUp == true);
		if (rand > 0) {
			for(int i = 0; i < rand; i++){
				// Fewer boxes may be down than rand, so indices past the list's end are skipped.
				if (newList.Count > i) {
					newList [i].GoUp ();
				}
			}
		}
	}

	public virtual void ModifyTopMaterial(Material m){
		
		m.mainTexture = style2TextureForTops;
	}

	public virtual void ModifyBottomMaterial(Material m){
	}

    public virtual void OnGameSuccess()
    {
        Vector3 currentCamRotation = BUIController.Instance.camPan.transform.rotation.eulerAngles;
        Vector3 currrentEuler = nextButton.rotation.eulerAngles;
        // Keeps the button's x and z tilt and sets its yaw to the camera's plus 45 degrees.
        nextButton.rotation = Quaternion.Euler(new Vector3(currrentEuler.x, currentCamRotation.y + 45, currrentEuler.z));

    }


    public virtual void ShowEndAnimation()
    {

        style2TreeAnimation.gameObject.SetActive(true);
        style2TreeAnimation.Play(animationName);

    }
    void Update()
    {

    }
}
