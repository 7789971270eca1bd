using System.Collections.Generic;
using UnityEngine;

public class BSceneModel : MonoBehaviour {

	public List<Transform> focusTransforms = new List<Transform>();

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Tints the focus object light grey through its own material instance. The index must lie
	/// within focusTransforms.
	/// </summary>
	public void FocusOnObjectIndex(int index) {
		//light the object
		Transform selectedTrans = focusTransforms [index];
		selectedTrans.GetComponent<MeshRenderer> ().material.SetColor("MainColor", new Color(0.8f, 0.8f, 0.8f));
	}
}
