using UnityEngine;

/// <summary>
/// Only holds Inspector references; it has no behaviour of its own.
/// </summary>
public class BBlockBuilding : MonoBehaviour {
		
	public Transform[] focusObjects;
	public Transform[] focusCameraPositions;
	

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
	
	}

}
