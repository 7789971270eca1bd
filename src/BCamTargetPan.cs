/*
 * Turns a target about its vertical axis while the player drags sideways from a collider named
 * grabber, then eases it to the nearest quarter turn after release. Update runs press, drag,
 * release and snap stages that share orbitingOn, isLerping and targetRotation. A finished snap
 * during the tutorial posts CamAngleChanged.
 */
using UnityEngine;
using DG.Tweening;

public class BCamTargetPan : MonoBehaviour
{
    public BoxCollider grabber;
    public SpriteRenderer grabberChildSprite;
    public Camera gameCamera;
    public Transform targetTransform;

    /// <summary>
    /// Share of the viewport width (0 to 1) that a drag must cover to turn the target 90 degrees.
    /// </summary>
    public float movingSpeedViewPort = 0.3f;

    public bool canPan = true;


    public bool orbitingOn;
    Vector3 lastMousePositionViewPort;

    public float accelerate;

    float targetRotation;
    bool isLerping = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (canPan == false) return;

        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = gameCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit rayHit;
            Physics.Raycast(ray, out rayHit, 300);
            // Only a hit on a collider named exactly grabber, within 300 units, starts a drag.
            if (rayHit.collider != null && rayHit.collider.name == "grabber")
            {
                lastMousePositionViewPort = gameCamera.ScreenToViewportPoint(Input.mousePosition);
                orbitingOn = true;


                grabberChildSprite.DOFade(0.3f, 0.5f);
                grabberChildSprite.transform.DOScale(2, 0.5f);


            }
        }

        if (orbitingOn)
        {
            Vector3 newMousePositionViewPort = gameCamera.ScreenToViewportPoint(Input.mousePosition);

            Vector3 offset = newMousePositionViewPort - lastMousePositionViewPort;

            Debug.Log("offset is " + offset);
            // Degrees are scaled from viewport distance: with the default 0.3, a move of 0.15 of
            // the screen width gives 0.15 / 0.3 * 90 = 45 degrees.
            float moveAmount = offset.x / movingSpeedViewPort * 90;




            Vector3 rote = targetTransform.rotation.eulerAngles;
            targetTransform.rotation = Quaternion.Euler(rote.x, rote.y + moveAmount, rote.z);


            lastMousePositionViewPort = newMousePositionViewPort;
        }

        if (Input.GetMouseButtonUp(0))
        {
            orbitingOn = false;
            // Also after a tap without a turn, which starts no snap.
            grabberChildSprite.DOFade(0, 0.5f);
            grabberChildSprite.transform.DOScale(1, 0.5f);

            if (targetTransform.rotation.eulerAngles.y % 90 != 0)
            {
                // Adding 45 before the integer division rounds to the nearest multiple of 90: 130
                // gives 175 / 90 = 1, so 90, while 140 gives 2, so 180. A yaw near 360 gives a
                // target of 360.
                targetRotation = (int)(targetTransform.rotation.eulerAngles.y + 45) / 90 * 90;
                isLerping = true;


            }
        }



        if (Input.GetMouseButton(0) == false && isLerping)
        {
           
            var tempRote = targetTransform.rotation.eulerAngles;
            isLerping = true;
            // Each frame covers a share of the remaining angle (three times the frame time), so
            // the turn slows near the target and stops within 0.1 degrees.
            targetTransform.rotation = Quaternion.Euler(tempRote.x, Mathf.Lerp(targetTransform.rotation.eulerAngles.y, targetRotation, Time.deltaTime * 3), tempRote.z);
            if (Mathf.Abs(targetTransform.rotation.eulerAngles.y - targetRotation) < 0.1f)
            {
                isLerping = false;

                if(BChessGameController.Instance.isInTut)
                { 
                // Facing 0 (or 360, the same way) counts as no change, so the tutorial is told only
                // when the snap lands on another quarter turn.
                if(targetRotation % 360 != 0)
                NotificationCenter.DefaultCenter.PostNotification(this, "CamAngleChanged");
                }
            }
        }
    }
}
