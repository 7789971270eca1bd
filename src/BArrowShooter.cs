/*
 * Sends a stream of arrow sprites from this object's origin toward endPos, keeping at most
 * arrowNumbers alive at once. Each Update moves every arrow, then fades out and destroys any arrow
 * within 0.1 of the end. It then spawns a new faded-in arrow when the count is below the limit and
 * the newest arrow is at least gap from the origin. The arrows list is the shared state that links
 * movement, removal and spawning.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BArrowShooter : MonoBehaviour
{
    public Transform arrowPrefab;
    public Transform endPos;
    private List<Transform> arrows = new List<Transform>();
    public int arrowNumbers = 2;
    public float speedPerSecond = 0.4f;
    public float gap = 0.4f;
    void Start()
    {
        // Scales by board width relative to 12, so a boardSizeX of 6 gives a ratio of 2 and a
        // boardSizeX of 12 gives 1.
        var ratio = 12f / BChessGameController.Instance.levelInfo.boardSizeX;
        speedPerSecond *= ratio;
        speedPerSecond = gap * ratio;
    }

    // Update is called once per frame
    void Update()
    {
        List<Transform> removeList = new List<Transform>();
        for (var i = 0; i < arrows.Count; i++)
        {
            var arrow = arrows[i];
            var pos = ROHelper.PointTowardsWithDistance(endPos.position, arrow.position, Time.deltaTime * speedPerSecond);
            arrow.position = pos;


            // destroy arrow when close to end
            if (Vector3.Distance(pos, endPos.position) < 0.1f)
            {
                var s = arrow.GetComponent<SpriteRenderer>();
                // Arrows whose sprite is still tweening are skipped, and an arrow leaves the list
                // only once its fade-out starts.
                if (!DOTween.IsTweening(s))
                {
                    s.DOFade(0, 0.3f).OnComplete(() =>
                    {
                        Destroy(s.gameObject);
                    });
                    removeList.Add(arrow);
                }
            }
        }

        // Removal is done after the loop so the index-based iteration above is not disturbed.
        foreach(var r in removeList)
        {
            arrows.Remove(r);
        }

        if (arrows.Count < arrowNumbers)
        {
            // Spacing is measured from the newest arrow's local distance to the origin, so with
            // gap 0.4 the next arrow spawns once the last one is 0.4 units out.
            if (arrows.Count == 0 || Vector3.Distance(arrows[arrows.Count-1].localPosition, Vector3.zero) >= gap)
            {
                var newArrow = Instantiate(arrowPrefab);
                newArrow.parent = transform;
                newArrow.localPosition = Vector3.zero;
                newArrow.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
                newArrow.localScale = Vector3.one;
                arrows.Add(newArrow);
                var sprite = newArrow.GetComponent<SpriteRenderer>();
                sprite.color = new Color(0.32941176470588235294117647058824f, 0.32941176470588235294117647058824f, 0.32941176470588235294117647058824f, 0f);
                sprite.DOFade(1, 0.3f);
            }
        }
    }
}
