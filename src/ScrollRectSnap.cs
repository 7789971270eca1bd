/*
 * Snaps a horizontal ScrollRect's content to one child at a time. Snap points are the negated
 * child x positions plus offsetX. A drag end, MoveNext, MovePrevious or MoveTo leads to DragEnd,
 * which sets a target, and Update then lerps the content toward it each frame. Update also reports
 * a scroll percentage upwards and scales the target child to 1 and the others to 0.7. Once the
 * content is within 30 units of the target, index changes are announced through NotificationCenter
 * and SendMessageUpwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class ScrollRectSnap : MonoBehaviour {
	/// <summary>
	/// One content x per child, built by RefreshChildren in Start and rebuilt on each horizontal
	/// DragEnd.
	/// </summary>
	private float[] points;
	public ScrollRect scroll;
	public bool LerpH = false;
	float targetH;
	/// <summary>
	/// Starts at -1 so the first UpdateIndex always reports.
	/// </summary>
	int lastIndex = -1;
	public int tarIndex;
    /// <summary>
    /// While true, UpdateChildren and DragEnd keep tarIndex instead of recomputing the nearest
    /// point; OnDrag clears it.
    /// </summary>
    public bool isMovingByButton = false;
    public float offsetX = 0;
    public bool scalingOthers = true;

    void Start() {
        scroll = gameObject.GetComponent<ScrollRect>();
        scroll.inertia = false;
        RefreshChildren();
    }

    public void RefreshChildren()
    {
        int childCount = scroll.content.childCount;
        points = new float[childCount];

        for (int i = 0; i < childCount; i++)
        {
            Transform child = scroll.content.GetChild(i);
            // A child at x=300 with offsetX 0 gives -300, the content x that cancels that child's
            // offset.
            points[i] = -child.localPosition.x + offsetX;
        }
    }

    void Update() {
		if (LerpH) {
			Vector3 pos = scroll.content.transform.localPosition;
			// The factor is 70 × elasticity × deltaTime: with elasticity 0.1 at 60 fps, the
			// content covers about 12% of the remaining distance per frame. Lerp clamps a factor
			// above 1 to a jump.
			pos.x = Mathf.Lerp(scroll.content.transform.localPosition.x, targetH,  70 * scroll.elasticity * Time.deltaTime);
			scroll.content.localPosition = pos;
		    
			if (Mathf.Approximately (scroll.content.transform.localPosition.x, targetH))
				EndLerp ();

			// The index is announced within 30 units, before the lerp fully ends.
			if (Mathf.Abs (scroll.content.transform.localPosition.x - targetH) < 30) {
				UpdateIndex ();
			}
		}

	    // Position as 0 to 1 across the first and last snap points; with fewer than two children
	    // there is no span, and it stays 0.
	    float percentage = points.Length < 2 ? 0 : (scroll.content.transform.localPosition.x - points[0])/(points[points.Length-1] - points[0]);
	    
	    SendMessageUpwards("ScrollContentToPercentage", percentage, SendMessageOptions.DontRequireReceiver);
	    
		UpdateChildren ();
	}
    
    public void SnapMoveToTarget()
    {
        Vector3 to = new Vector3(scroll.content.transform.localPosition.x, 0, 0);
        Vector3 pos = scroll.content.transform.localPosition;
        pos.x = to.x;
        scroll.content.localPosition = pos;
    }

    public void EndLerp() {
		LerpH = false;
	}

	public void UpdateChildren() {
		// During drags and lerps, the highlighted index follows the nearest point.
		if (!isMovingByButton)
        tarIndex = FindNearest(scroll.content.transform.localPosition.x, points);

		for (int i = 0, count = scroll.content.childCount; i < count; i++) {
			Transform child = scroll.content.GetChild(i);
			float to = 0.7f;
			if (i == tarIndex) {
				to = 1f;
			}

            // This resets to 0.3 for every child each frame, so SmoothDamp carries no velocity
            // between frames.
            float currentVelocity = 0.3f;

		    if (scalingOthers)
		    {
		        // Within 0.03 of the target scale, the child is set exactly, which ends the
		        // damping.
		        if (!ROHelper.FloatsNearValue(to, child.localScale.x, 0.03f))
		        {
		            float newNum = Mathf.SmoothDamp(child.localScale.x, to, ref currentVelocity, 0.1f);
		            child.localScale = new Vector3(newNum, newNum, 1);
		        }
		        else
		        {
		            child.localScale = new Vector3(to, to, 1);
		        }
		    }
		}
	}

	public void DragEnd() { // USE EVENT TRIGGER.
		if (scroll.horizontal) {
		    RefreshChildren();

		    tarIndex = isMovingByButton ? tarIndex : FindNearest (scroll.content.transform.localPosition.x, points);
		  
			// Guards an index past the end of the freshly rebuilt points.
			if (tarIndex < points.Length) {
				targetH = points[tarIndex];
				LerpH = true;
			}
		} 
	}

	public void OnDrag() {
		LerpH = false;
	    isMovingByButton = false;
	}

	/// <summary>
	/// Returns the first of any equally close indexes; an empty array gives 0.
	/// </summary>
	int FindNearest(float f, float[] array) {
		float distance = Mathf.Infinity;
		int output = 0;
		for (int index = 0; index < array.Length; index++) {
			if (Mathf.Abs(array [index] - f) < distance) {
				distance = Mathf.Abs(array [index] - f);
				output = index;
			}
		}
		return output;
	}
	public void MoveNext() {
		int count = scroll.content.childCount;
		// At the last child nothing changes; tarIndex moves only when a neighbour exists.
		if (tarIndex + 1 < count) {
			tarIndex++;
            isMovingByButton = true;
			DragEnd ();
		}
	}

	public void MovePrevious() {
		int count = scroll.content.childCount;
		if (tarIndex - 1 > -1) {
			tarIndex--;
            isMovingByButton = true;
			DragEnd ();
		}
	}

	/// <summary>
	/// With force true, the same index is announced again.
	/// </summary>
	public void UpdateIndex(bool force = false) {
		if (lastIndex != tarIndex || force) {
		    lastIndex = tarIndex;

            // The index goes out twice: in a Hashtable under "index" for NotificationCenter
            // observers, and as an int to parent components.
            Hashtable data = new Hashtable();
		    data.Add("index", lastIndex);
            NotificationCenter.DefaultCenter.PostNotification(this, "REC_ScrollRectChangeToIndex", data);
            
            SendMessageUpwards("REC_ScrollRectChangeToIndex", lastIndex);
		}
	}

	/// <summary>
	/// Sets the target and snaps as DragEnd does, holding the index against nearest-point
	/// recomputation until the next drag.
	/// </summary>
	public void MoveTo(int index)
	{
		tarIndex = index;
	    isMovingByButton = true;
		DragEnd ();
	}
}
