using UnityEngine;

/// <summary>
/// Isometric projection of grid points onto the local plane.
/// </summary>
public static class BIsoHelper
{
    // Size of one tile's diamond on screen: 2 wide by 1 high.
    public static float tileWidth = 1f;
    public static float tileHeight = 0.5f;

    /// <summary>
    /// Grid x runs down-right and y up-right; z raises the point by whole tile heights. Example:
    /// (1, 0, 0) maps to (0.5, -0.25, 0) and (1, 1, 0) to (1, 0, 0).
    /// </summary>
    public static Vector3 LocalPosForIsoPoint(Vector3 p)
    {
        return new Vector3((p.x + p.y) * tileWidth / 2, (p.y - p.x) * tileHeight / 2 + p.z * tileHeight, 0);
    }
}
