using UnityEngine;

/// <summary>
/// Only stores maskingId; Start and Update are empty.
/// </summary>
public class ROSpriteMask : MonoBehaviour {

	public int maskingId;
	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
