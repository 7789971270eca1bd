/*
 * Stores a board direction, an index and a root box reference.
 */
using UnityEngine;

public class BArrowBox : MonoBehaviour
{
    public BBoard.BoardDirection direction;
    public int index;
    public BArrowBox rootBox;
}
