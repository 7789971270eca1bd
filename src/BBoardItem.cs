using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece on the board: its cells are relative to the root, location is the root's board cell.
/// </summary>
public class BBoardItem {
    public BBoardCell[] cells;
    public BBoardCell location;

    public BBoardItem(BBoardCell[] cells) {
        this.cells = cells;
    }

    /// <summary>
    /// The first vector is the root; every vector becomes a cell relative to it.
    /// </summary>
    public static BBoardItem ConvertVectsAbsolutePositionToItem(List<Vector3> vects) {
        int rootX = (int)vects[0].x;
        int rootY = (int)vects[0].y;
        BBoardCell[] cells = new BBoardCell[vects.Count];
        for (int i = 0; i < vects.Count; i++) {
            cells[i] = new BBoardCell((int)vects[i].x - rootX, (int)vects[i].y - rootY);
        }
        BBoardItem item = new BBoardItem(cells);
        item.location = new BBoardCell(rootX, rootY);
        return item;
    }
}
