using UnityEngine;

/// <summary>
/// Holds the shapes a grabber can use; no behaviour of its own.
/// </summary>
public class BGrabber : MonoBehaviour {

    public Transform[] grabShapes;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
