using UnityEngine;

/// <summary>
/// Lays out a fixed 5 by 5 grid of tiles in isometric space under this transform.
/// </summary>
public class BGameBoard : MonoBehaviour {
    // This class is used for creating a 2D game board with size of 
    // width * height using isometric rendering.
    public Transform singleBoard;

	// Use this for initialization
	void Start () {
		SetupBoardVisual();
	}

    // create board visual presentation
    private void SetupBoardVisual() {
        int gridSize = 5;
        for (int i = 0; i < gridSize; i++) {
            for (int j=0; j < gridSize; j++) {
                Vector3 pos = BIsoHelper.LocalPosForIsoPoint(new Vector3(i, j, 0));

                Transform block = Instantiate(singleBoard);
                // Position is set in world space before parenting, so the tile keeps that world
                // position.
                block.position = transform.TransformPoint(pos);
                block.parent = transform;
            }
        }


    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
