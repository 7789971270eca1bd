/*
 * Lets the player orbit the camera rig by dragging a grabber collider sideways, then snaps the
 * rig's yaw to the nearest quarter turn with sound and hint dots. Each Update checks in order. An
 * open popout cancels any drag and hides the grabber sprite. A finished game tweens the rig to a
 * quarter turn. Blocked interaction fades the grabber out and disables it. Otherwise the grabber
 * fades back in and the press, drag, release and snap stages run. isPanning marks a drag begun on
 * the grabber and is reachable through the static Instance.
 */
using UnityEngine;
using DG.Tweening;

public class BCameraPan : MonoBehaviour
{
    public BoxCollider grabber;
    public SpriteRenderer grabberChildSprite;
    public SpriteRenderer showingSprite;
    public Camera gameCamera;
    public Transform camParent;

    public float movingSpeedViewPort = 0.3f;

    public bool canPan = true;
    public float childScale = 2;
    public float childLargeScale = 4;


    public bool orbitingOn;
    Vector3 lastMousePositionViewPort;

    public float accelerate;

    float targetRotation;
    bool isLerping = false;
    public SpriteRenderer grbHelper;

    /// <summary>
    /// Set in Start, so it refers to the last instance whose Start has run and is null before that.
    /// </summary>
    public static BCameraPan Instance;

    public bool isPanning;
    /// <summary>
    /// Makes the fade-out start once rather than on every blocked frame; it is cleared when that
    /// fade finishes.
    /// </summary>
    bool animating = false;
    // Use this for initialization
    void Start()
    {
        Instance = this;

    }
    // Update is called once per frame
    void Update()
    {

        if (ROPopoutController.isShowingPopout)
        {
            isPanning = false;
            orbitingOn = false;
            Color col = grabberChildSprite.color;
            col.a = 0;
            grabberChildSprite.color = col;
            return;
        }
        if (BLogicController.Instance.isGameFinished)
        {


            // While the finished rig is off a quarter turn, a short rotation tween starts toward
            // the nearest multiple of 90 (100 gives 145 / 90 = 1, so 90).
            if (camParent.rotation.eulerAngles.y % 90 != 0)
            {
                float targetY = (int)(camParent.rotation.eulerAngles.y + 45) / 90 * 90;
                var eulerAngle = camParent.rotation.eulerAngles;
                camParent.DOLocalRotate(new Vector3(eulerAngle.x, targetY, eulerAngle.z), 0.3f);


            }

            return;
        }

        if (canPan == false || BChessGameController.Instance.CanInteracteWithGame() == false)
        {
            if (grabber.gameObject.activeSelf)
                if (!animating)
                {

                    animating = true;
                    showingSprite.DOKill();
                    // The grabber is disabled only after the fade ends, so it vanishes gradually.
                    showingSprite.DOFade(0, 0.3f).OnComplete(() =>
                    {

                        animating = false;
                        grabber.gameObject.SetActive(false);

                    });
                }
            return;
        }
        if (!grabber.gameObject.activeSelf)
        {

            showingSprite.DOKill();
            // Alpha is reset to 0 before fading in, so the grabber always appears from fully
            // transparent.
            showingSprite.color = new Color(showingSprite.color.r, showingSprite.color.g, showingSprite.color.b, 0);
            showingSprite.DOFade(1, 0.3f).OnComplete(() =>
           {

           });
            grabber.gameObject.SetActive(true);
        }


        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = gameCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit rayHit;
            Physics.Raycast(ray, out rayHit, 300);
            if (rayHit.collider != null && rayHit.collider.name == "grabber")
            {
                lastMousePositionViewPort = gameCamera.ScreenToViewportPoint(Input.mousePosition);
                orbitingOn = true;


                grabberChildSprite.DOFade(0.3f, 0.5f);

                grabberChildSprite.transform.DOScale(childLargeScale, 0.5f);
                BChessGameController.Instance.LightupHintDots(true);

                isPanning = true;
                ROAudioData.Instance.PlaySound(ROAudioData.Instance.rotateStart);
            }
        }

        if (orbitingOn)
        {
            Vector3 newMousePositionViewPort = gameCamera.ScreenToViewportPoint(Input.mousePosition);

            Vector3 offset = newMousePositionViewPort - lastMousePositionViewPort;

            Debug.Log("offset is " + offset);
            float moveAmount = offset.x / movingSpeedViewPort * 90;


            Vector3 rote = camParent.rotation.eulerAngles;
            camParent.rotation = Quaternion.Euler(rote.x, rote.y + moveAmount, rote.z);


            lastMousePositionViewPort = newMousePositionViewPort;
        }

        if (Input.GetMouseButtonUp(0))
        {
            orbitingOn = false;

            if (camParent.rotation.eulerAngles.y % 90 != 0)
            {
                grabberChildSprite.DOFade(0, 0.5f);

                grabberChildSprite.transform.DOScale(childScale, 0.5f);

                var newTargetRotation = (int)(camParent.rotation.eulerAngles.y + 45) / 90 * 90;
                // targetRotation still holds the last snap target, so the rotate sound plays only
                // when this release snaps to a different quarter turn.
                if (targetRotation != newTargetRotation)
                {
                    ROAudioData.Instance.PlaySound(ROAudioData.Instance.rotate);
                }
                targetRotation = newTargetRotation;
                isLerping = true;


                if (BChessGameController.Instance.style2)
                {
                BChessGameController.Instance.style2.CameraChanged();
                }



            }
            else if (isPanning)
            {
                // A tap on the grabber without a turn has no snap to end it, so the grabber and the
                // hint dots are put back here.
                grabberChildSprite.DOFade(0, 0.5f);
                grabberChildSprite.transform.DOScale(childScale, 0.5f);
                BChessGameController.Instance.LightupHintDots(false);
            }
            // Cleared on every release, whether or not the press was on the grabber.
            isPanning = false;
        }



        if (Input.GetMouseButton(0) == false && isLerping)
        {
            var tempRote = camParent.rotation.eulerAngles;
            isLerping = true;
            // Each frame covers six times the frame time of the remaining angle, twice the target
            // panner's rate; Lerp clamps that share to at most the whole distance.
            camParent.rotation = Quaternion.Euler(tempRote.x, Mathf.Lerp(camParent.rotation.eulerAngles.y, targetRotation, Time.deltaTime * 6), tempRote.z);
            if (Mathf.Abs(camParent.rotation.eulerAngles.y - targetRotation) < 0.1f)
            {
                isLerping = false;

                if (BChessGameController.Instance.isInTut)
                {
                    // 360 faces the same way as 0, so it is no change either.
                    if (targetRotation % 360 != 0)
                        NotificationCenter.DefaultCenter.PostNotification(this, "CamAngleChanged");
                }


                // The hint dots lit when the drag began are switched off once the snap settles.
                BChessGameController.Instance.LightupHintDots(false);
            }
        }
    }
}
