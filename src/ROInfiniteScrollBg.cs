using UnityEngine;
using System.Collections.Generic;
using DG.Tweening.Core;

/// <summary>
/// Children are tiled copies of the sprite, spaced one collider size apart along the scroll
/// direction.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class ROInfiniteScrollBg : MonoBehaviour
{

    public Sprite spriteToScroll;
    public int objectNum = 3;
    public BoxCollider2D boxCollider2D;
    public Transform scrollObjectPrefab;
    public Direction direction;
    public bool isRandomInNonInfiniteDirection;
    int sortingOrder;
    int sortingLayerID;

    Vector3 originalScale = Vector3.one;

    [System.Serializable]

    public enum Direction
    {
        ToUp = 0,
        ToRight = 1,
        ToLeft = 2,
        ToDown = 3,
    }
    void Start()
    {
        // The first child sprite sets the sprite, sorting and scale for every copy; without a
        // child, the inspector values are used.
        if (GetComponentInChildren<SpriteRenderer>())
        {
            spriteToScroll = GetComponentInChildren<SpriteRenderer>().sprite;

            sortingOrder = GetComponentInChildren<SpriteRenderer>().sortingOrder;
            sortingLayerID = GetComponentInChildren<SpriteRenderer>().sortingLayerID;
            originalScale = GetComponentInChildren<SpriteRenderer>().transform.localScale;

        }
        boxCollider2D = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        // Refills to objectNum every frame, so copies destroyed below come back next frame, placed
        // after the last child.
        while (transform.childCount < objectNum)
        {
            AddNewObject();
        }

        List<Transform> needRemoveList = new List<Transform>();

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);

            // Up and down compare against the main camera view; left and right compare against
            // this object's collider.
            if (IsObjectOutOfDirectionBounds(child))
            {
                needRemoveList.Add(child);
            }

        }
        // Destroyed after the loop so the child indices stay valid while scanning.
        foreach (var child in needRemoveList)
        {
            Destroy(child.gameObject);
        }
    }

    bool IsObjectOutOfDirectionBounds(Transform tf)
    {

        if (direction == Direction.ToUp)
        {
            // A copy counts as gone once it is more than half a collider height below the bottom
            // of the view.
            if (tf.position.y < ROHelper.ViewPortInCamWorldBounds().min.y - (boxCollider2D.bounds.extents.y))
            {
                return true;

            }
        }
        else if (direction == Direction.ToDown)
        {
            if (tf.position.y > ROHelper.ViewPortInCamWorldBounds().max.y + (boxCollider2D.bounds.extents.y))
            {
                return true;

            }
        }
        else if (direction == Direction.ToRight)
        {
            if (tf.position.x > boxCollider2D.bounds.max.x + (boxCollider2D.bounds.extents.x))
            {
                return true;

            }
        }
        else if (direction == Direction.ToLeft)
        {
            if (tf.position.x < boxCollider2D.bounds.min.x - (boxCollider2D.bounds.extents.x))
            {
                return true;

            }
        }
        return false;
    }

    public void AddNewObject()
    {
        Vector3 initPosition = new Vector3(0, 0, 0);



        // The first copy sits at the local origin; each next one is placed one full collider size
        // past the last child, in this object's local space like the copies' positions.
        if (transform.childCount > 0)
        {
            if (direction == Direction.ToUp)
            {
                initPosition.y = transform.GetChild(transform.childCount - 1).localPosition.y + boxCollider2D.size.y;
            }
            else if (direction == Direction.ToDown)
            {
                initPosition.y = transform.GetChild(transform.childCount - 1).localPosition.y - boxCollider2D.size.y;
            }
            else if (direction == Direction.ToRight)
            {
                // Scrolling right places new copies to the left of the last one, and scrolling
                // left places them to the right, so they enter from behind.
                initPosition.x = transform.GetChild(transform.childCount - 1).localPosition.x - boxCollider2D.size.x;
            }
            else if (direction == Direction.ToLeft)
            {
                initPosition.x = transform.GetChild(transform.childCount - 1).localPosition.x + boxCollider2D.size.x;
            }
        }



        if (isRandomInNonInfiniteDirection)
        {
            // Keeps one unit of margin from each view edge, in this object's local space.
            var gap = 1;

            var b = ROHelper.ViewPortInCamWorldBounds();

            Vector3 minBound = transform.worldToLocalMatrix.MultiplyPoint(b.min);
            Vector3 maxBound = transform.worldToLocalMatrix.MultiplyPoint(b.max);


            if (direction == Direction.ToUp)
            {


                initPosition.x = Random.Range(minBound.x + gap, maxBound.x - gap);
            }
            else if (direction == Direction.ToDown)
            {

                initPosition.x = Random.Range(minBound.x + gap, maxBound.x - gap);
            }
            else if (direction == Direction.ToRight)
            {


                initPosition.y = Random.Range(minBound.y + gap, maxBound.y - gap);
            }
            else if (direction == Direction.ToLeft)
            {


                initPosition.y = Random.Range(minBound.y + gap, maxBound.y - gap);
            }
        }


        Transform newInstance = Instantiate(scrollObjectPrefab);
        newInstance.GetComponent<SpriteRenderer>().sprite = spriteToScroll;
        newInstance.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
        newInstance.GetComponent<SpriteRenderer>().sortingLayerID = sortingLayerID;
        // The copy gets the parent's scale baked in before parenting, so the final scale is
        // originalScale times the parent scale.
        newInstance.localScale = new Vector3(originalScale.x * transform.localScale.x, originalScale.y * transform.localScale.y, originalScale.z * transform.localScale.z);

        // Assigning the parent keeps the world position, so the local position is set after it.
        newInstance.parent = this.transform;
        newInstance.localPosition = initPosition;

    }
}
