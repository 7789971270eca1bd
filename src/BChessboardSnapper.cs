/*
 * Maps a world position onto board cell indices from the board bounds and cell size, using x and z
 * as the board plane.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BChessboardSnapper : MonoBehaviour
{
    public Bounds boardBounds;
    public Vector2 boardCellSize;
    public bool switchOn;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public Vector2 GetCellPositionFor2DPosition(Vector3 vec, bool roughFind = true)
    {
        Vector2 targetVec = Vector2.zero;
        Vector2 resultVec = new Vector2(0, 0);
        Vector2 boardMinPosV2 = new Vector2(boardBounds.min.x, boardBounds.min.z);

        // Half a cell is subtracted so that cell centres land on whole numbers: with min.x 0 and a
        // cell width of 1, x 2.5 gives (2.5 - 0.5 - 0) / 1 = 2.
        targetVec.x = (vec.x - boardCellSize.x / 2 - boardMinPosV2.x) / boardCellSize.x;
        targetVec.y = (vec.z - boardCellSize.y / 2 - boardMinPosV2.y) / boardCellSize.y;

        if (roughFind)
        {
            targetVec.x = Mathf.RoundToInt(targetVec.x);
            targetVec.y = Mathf.RoundToInt(targetVec.y);

            resultVec.x = (int)targetVec.x;
            resultVec.y = (int)targetVec.y;

        }

        return resultVec;
    }

}
