/// <summary>
/// One cell of the board, or a cell offset inside an item's shape. A board slot holds the item
/// whose root stands there (item) and the item that covers it (coveredBy).
/// </summary>
public class BBoardCell {
    public int x;
    public int y;
    public bool isUnknown;
    public BBoardItem item;
    public BBoardItem coveredBy;

    public BBoardCell(int x, int y) {
        this.x = x;
        this.y = y;
    }

    public void SetCellUnknown() {
        isUnknown = true;
        x = -1;
        y = -1;
    }
}
