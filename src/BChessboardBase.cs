/*
 * Converts between board cell indices and world positions on a grid laid over the box collider of
 * chessboardTrasform. InitBoardWithSize must run first, since it fills boardBounds and
 * boardCellSize, which every conversion reads; board rows run along world z.
 */
using UnityEngine;

public class BChessboardBase : MonoBehaviour {

    public Bounds boardBounds;
    public Vector2 boardCellSize;

    public Transform chessboardTrasform;
    public Transform touchRayCastPlane;
    public Transform chessBoardBlocksParent;
    public int wh = 6;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Splits the collider's x and z size into v cells each, so x from -6 to 6 with v = 6 gives
    /// cells 2 wide. Bounds is a struct, so this is a copy and later board moves need another call.
    /// </summary>
    public void InitBoardWithSize(int v) {
        BoxCollider bc = chessboardTrasform.GetComponent<BoxCollider>();
        boardBounds = bc.bounds;
        wh = v;

        boardCellSize = Vector2.zero;
        boardCellSize.x = boardBounds.extents.x * 2 / wh;
        boardCellSize.y = boardBounds.extents.z * 2 / wh;
    }

    /// <summary>
    /// Snapping casts to int, which truncates toward zero, so 2.9 lands on cell 2.
    /// </summary>
    public Vector3 GetWorld2DPositionForCellPosition(float x, float y, bool snap = true) {
        if (!snap) {
            return new Vector3(0,0,0) {
                x = (boardBounds.min.x + (boardCellSize.x / 2)) + ((boardCellSize.x) * x),
                z = (boardBounds.min.z + (boardCellSize.y / 2)) + ((boardCellSize.y) * y),
                y = 1
            };
        }
        else
            return GetWorld2DPositionForCell(new BBoardCell((int)x, (int)y));
    }

    /// <summary>
    /// The cell centre at height 1 is min plus half a cell plus index times cell size, so cell 2
    /// with min -6 and size 2 is at -1.
    /// </summary>
    public Vector3 GetWorld2DPositionForCell(BBoardCell cell) {
        return new Vector3(0, 0, 0) {
            x = (boardBounds.min.x + (boardCellSize.x / 2)) + ((boardCellSize.x) * cell.x),
            z = (boardBounds.min.z + (boardCellSize.y / 2)) + ((boardCellSize.y) * cell.y),
            y = 1
        };
    }

    public BBoardCell GetCellFor2DPosition(Vector3 vec, bool roughFind = true, bool isWorldPosition = true) {
        Vector2 result = Vector2.zero;
        BBoardCell cell = new BBoardCell(0,0);
        Vector2 boundMinPos = new Vector2(boardBounds.min.x, boardBounds.min.z);
        if (!isWorldPosition) {
            boundMinPos = Vector2.zero;
        }
        result.x = ((vec.x - (boardCellSize.x / 2)) - boundMinPos.x) / boardCellSize.x;
        result.y = ((vec.z - (boardCellSize.y / 2)) - boundMinPos.y) / boardCellSize.y;

        if (roughFind) {
            result.x = Mathf.RoundToInt(result.x);
            result.y = Mathf.RoundToInt(result.y);

            cell.x = (int)result.x;
            cell.y = (int)result.y;
        } else {
            // The strict lookup marks the cell unknown for any fractional result instead of
            // rounding.
            if ((int)result.x != result.x || (int)result.y != result.y) {
                cell.SetCellUnknown();
            } else {
                cell.x = (int)result.x;
                cell.y = (int)result.y;
            }
        }
        return cell;
    }
}
