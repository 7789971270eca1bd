using UnityEngine;

/// <summary>
/// On start, builds a default board, adds test items, prints the board and runs a push test.
/// </summary>
public class BTest : MonoBehaviour {
	// Use this for initialization
	void Start () {
		BBoard b= new BBoard();
		b.GenBoard ();
		b.TestAddItem ();
		b.PrintBoard ();
		b.TestPush ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}
