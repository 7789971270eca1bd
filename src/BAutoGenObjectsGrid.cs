/*
 * Creates copies of targetObject as children, each with z set to 0 and the configured scale and
 * rotation, and records them in items. Generation runs at Start only when setupAtStart is set, and
 * otherwise callers invoke GenerateItems.
 */
using System.Collections.Generic;
using UnityEngine;

public class BAutoGenObjectsGrid : MonoBehaviour
{
    public Transform targetObject;
    public int count;
    public List<Transform> items = new List<Transform>();
    public Vector3 scales = new Vector3(1, 1, 1);
    public Vector3 rotates = new Vector3(0, 0, 0);
    public bool setupAtStart = false;

    // Start is called before the first frame update
    void Start()
    {
        if (setupAtStart)
        {
            GenerateItems(count);
        }
    }

    void Update()
    {

    }
    public void GenerateItems(int count)
    {
        // genrate the indicators
        for (int i = 0; i < count; i++)
        {
            var itemTraform = Instantiate(targetObject);
            itemTraform.parent = transform;
            var pos = itemTraform.localPosition;
            pos.z = 0;
            itemTraform.localPosition = pos;
            itemTraform.localScale = scales;
            // Rotation is set in world space, not relative to the parent.
            itemTraform.rotation = Quaternion.Euler(rotates);

            // New items are appended without clearing the list, so repeated calls add to it.
            items.Add(itemTraform);
        }
    }

}
