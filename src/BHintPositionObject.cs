/*
 * Snaps a hint object onto the board grid when InitPos is called: the indices of the cell under it
 * go into Position and it moves to that cell's world position. BChessGameController.Instance and
 * its board must already exist.
 */
using UnityEngine;

public class BHintPositionObject : MonoBehaviour
{
    public Transform hintStar;
    public Vector2 Position;
    public Transform tarEffect;
    // Use this for initialization
    void Start()
    {

    }

    public void InitPos()
    {
        Vector3 initPos = transform.position;
        BBoardCell cell = BChessGameController.Instance.chessBoardBase.GetCellFor2DPosition(initPos);
        Position.x = cell.x;
        Position.y = cell.y;
        transform.position = BChessGameController.Instance.chessBoardBase.GetWorld2DPositionForCellPosition(Position.x, Position.y);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
