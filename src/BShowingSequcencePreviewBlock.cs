/*
 * Stacks preview block instances vertically under this object and tints every Image in the subtree
 * by the current style. Start builds the blocks first and tints second, so the new blocks are
 * coloured too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BShowingSequcencePreviewBlock : MonoBehaviour {

	public Transform blockPrefab;
	public int blockNum = 1;
	public float yDis = 0.3f;
	public float maxY;
	public List<Transform> previewBlocks = new List<Transform> ();
	public float scale = 0.5f;
	public Transform background;

	// Use this for initialization
	void Start () {
		UpdateBlocks ();
		UpdateBlocksColor ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void UpdateBlocksColor() {
		// Black is the default, so style 5 and unknown styles also get black. The same tint is
		// applied to every Image, including one on this object itself.
		Color darkTextColor = new Color32(0,0,0,255);
		if (BLogicController.Instance.GetCurrentStyle () == 1) {
			darkTextColor = new Color32(0,0,0,255);
		} else if (BLogicController.Instance.GetCurrentStyle () == 2) {
			darkTextColor = new Color32(255,255,255,255);
		} else if (BLogicController.Instance.GetCurrentStyle () == 3) {
			darkTextColor = new Color32(253,172,63, 255);
		}  else if (BLogicController.Instance.GetCurrentStyle () == 4) {
			darkTextColor = new Color32(255,247,177, 255);
		}  
		Image[] allChildren = this.GetComponentsInChildren<Image> ();
		foreach (Image child in allChildren) {
			child.color = darkTextColor;
		}
	}

	public void UpdateBlocks() {
		// The list only grows to blockNum; it never shrinks, and existing blocks are reused.
		while (previewBlocks.Count < blockNum) {
			Transform newObj = Instantiate (blockPrefab);
			newObj.parent = this.transform;
			previewBlocks.Add (newObj);
		}

		for (int i = 0; i < previewBlocks.Count; i++) {
			Transform item = previewBlocks [i];
			// Block i sits at y = yDis·i. With yDis 0.3 and three blocks that gives 0, 0.3 and
			// 0.6. maxY only ever increases and is never reset.
			item.localPosition = new Vector3 (0, yDis * i, 0);
			if (item.localPosition.y > maxY) {
				maxY = item.localPosition.y;
			}
			item.localScale = new Vector3 (scale, scale, scale);
			item.localRotation = Quaternion.identity;
		}


	}

	public void SetupBackground(float yMax) {
	}



}
