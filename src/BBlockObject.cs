/*
 * Keeps a block's board cell position and, each frame, turns it into a local position under the
 * board's blocks parent through the board's cell-to-2D mapping. InitPos goes the other way and
 * snaps the current world position to a cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBlockObject : MonoBehaviour
{
    public List<Vector2> blockCellShapes;
	public Vector3 _position = new Vector3(1, 1, 1);

	public Vector2 size = new Vector2(0, 0);

    public List<Transform> linkedStartPoles = new List<Transform>();
    public float startUpDistance = 10.0f;

    public Vector3 Position
    {
        get { return _position; }
        // Setting the property reprojects at once, while writing _position directly waits for the
        // next Update.
        set { _position = value; updateIsoProjection(); }
    }

	public void	updateIsoProjection()
	{
		// Only x and y of _position are passed, so z never affects where the block is drawn.
		var proj = BChessGameController.Instance.chessBoardBase.GetWorld2DPositionForCellPosition(_position.x, _position.y, false);
		proj = BChessGameController.Instance.chessBoardBase.chessBoardBlocksParent.InverseTransformPoint(proj);
		transform.localPosition = proj;
	}

	void Start ()
	{
    }

    public void InitPos()
    {
        Vector3 pos = transform.position;

        var cell = BChessGameController.Instance.chessBoardBase.GetCellFor2DPosition(pos, true, true);
        // Only x and y are overwritten, and z keeps its previous value.
        _position.x = cell.x;
        _position.y = cell.y;
    }
	
    void Update()
    {
        updateIsoProjection();
    }
}

[System.Serializable]
public class BBlockShapeTemplate
{
    public Transform template;
    public Vector3 offset;
    public BBlockObject blockObject;
}
