/*
 * Drives a row of grab boxes and arrow shooters attached to the placer. SetupGrabBoxes builds the
 * boxes, records each one's home local position, home scale and state in parallel lists with the
 * same index, and computes the shooter height; SetupArrowShooters adds one shooter per unit of
 * width. Each frame Update eases the boxes toward home while summoned, or sinks and flattens them
 * while neither summoned nor pushing, and lays the shooters out along the current facing.
 * grabBoxesMeshEnable toggles summoning, SetToPushing reparents the boxes and freezes their
 * animation, and touch changes play a throttled move sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class BChessboardGrabPlacer : MonoBehaviour
{
    public Transform arrowShooterPrefab;

    public List<BArrowShooter> arrowShooters = new List<BArrowShooter>();
    public Transform grabBoxesParent;
    public Transform grabBoxPrefab;
    public Transform outEffectPrefab;

    /// <summary>
    /// Shooter height above the placer; it is 0.6 until SetupGrabBoxes derives it from the first
    /// box's height.
    /// </summary>
    private float arrowYPos = 0.6f;
    private float boxWidth = 1f;
    public bool isPushing;

    private bool _summon;
    public int width = 1;
    public List<Transform> grabBoxes = new List<Transform>();
    public List<Vector3> grabBoxesOriginalPositions = new List<Vector3>();
    public List<Vector3> grabBoxesOriginalScales = new List<Vector3>();
    public List<int> boxesState = new List<int>();

    /// <summary>
    /// Starts far from any real cell, so the first TouchBoardPositionChanged call counts as a
    /// change.
    /// </summary>
    public Vector2 boardPosition = new Vector2(-999, -999);
    float positionChangedSoundTimer = 0.6f;

    public Color grabBoxesColor {
        get {
            // Reads only the first box, so the list must hold at least one box or the index
            // throws; the setter tints every box.
            return grabBoxes[0].GetComponent<MeshRenderer>().material.color;
        }
        set {
            for (int i = 0; i < grabBoxes.Count; i++) {
                grabBoxes[i].GetComponent<MeshRenderer>().material.color = value;
            }
        }
    }
    public bool grabBoxesMeshEnable {
        get {
            return _summon;
        }
        set {
            // Summon or free runs only on a real change. _summon is assigned after the call so
            // that SummonBoxes still sees the old false value and passes its guard.
            if (value != _summon) {
                if (value) {
                    SummonBoxes();
                } else {
                    FreeBoxes();
                }
            }
            _summon = value;
        }
    }
    public BBoard.BoardDirection currentDirection;
    public void FreeBoxes() {
        for (int i = 0; i < grabBoxes.Count; i++) {
            int poleIndex = i % 4;
            Transform pole = BChessGameController.Instance.poles[poleIndex];
            Transform grabBox = grabBoxes[i];
            Vector3 jumpToPos = pole.position;
            jumpToPos.y += 6;
            // Unparenting keeps the box at its world position but stops it following the placer;
            // the sinking itself happens in Update.
            grabBox.parent = null;
        }
    }

    public void SummonBoxes() {
        // Skipped while already summoned or pushing. Each box snaps 3.5 units below its home, read
        // from the stored local position through grabBoxesParent, so Update can ease it back up;
        // the effect spawns at the home point, and the sound plays once for the whole row.
        if (!_summon && !isPushing) {
            for (int i = 0; i < grabBoxes.Count; i++) {
                Transform grabBox = grabBoxes[i];
                Vector3 pos = grabBoxesParent.TransformPoint(grabBoxesOriginalPositions[i]);
                pos.y -= 3.5f;
                grabBox.position = pos;
                pos.y += 3.5f;

                Transform effect = Instantiate(outEffectPrefab, pos, Quaternion.identity);
                effect.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));
            }
            ROAudioData.Instance.PlaySound(ROAudioData.Instance.magicGrabBoxAppear);
        }
    }

    public void SetToPushing() {
        // isPushing is never cleared here, so once set it blocks both SummonBoxes and the sink
        // animation in Update while the boxes ride along with grabBoxesParent.
        isPushing = true;
        for (int i = 0; i < grabBoxes.Count; i++) {
            Transform grabBox = grabBoxes[i];
            grabBox.parent = grabBoxesParent;
        }
    }

    void Start () {

	}
	
	void Update () {
        if (positionChangedSoundTimer >= 0) {
            positionChangedSoundTimer -= Time.deltaTime;
        }

        if (_summon) {
            for (int i = 0; i < grabBoxes.Count; i++) {
                Transform grabBox = grabBoxes[i];
                grabBox.gameObject.SetActive(true);
                // Lerping by 8 * deltaTime closes about 13 percent of the remaining gap per frame
                // at 60 fps, giving an eased approach.
                grabBox.position = Vector3.Lerp(grabBox.position, grabBoxesParent.TransformPoint(grabBoxesOriginalPositions[i]), 8 * Time.deltaTime);
                grabBox.localScale = Vector3.Lerp(grabBox.localScale, grabBoxesOriginalScales[i], 8 * Time.deltaTime);
            }
        } else if(!isPushing) {
            for (int i = 0; i < grabBoxes.Count; i++) {
                Transform grabBox = grabBoxes[i];
                Vector3 pos = grabBoxesParent.TransformPoint(grabBoxesOriginalPositions[i]);
                pos.y -= 3.5f;
                grabBox.position = Vector3.Lerp(grabBox.position, pos, 8 * Time.deltaTime);
                Vector3 scale = grabBoxesOriginalScales[i];
                // Only local z is flattened, and once that scale drops below 0.4 the box is
                // hidden.
                scale.z = 0;
                grabBox.localScale = Vector3.Lerp(grabBox.localScale, scale, 8 * Time.deltaTime);

                if (grabBox.localScale.z < 0.4f) {
                    grabBox.gameObject.SetActive(false);
                } else {
                    grabBox.gameObject.SetActive(true);
                }
            }
        }

        // POSITION FOR ARROWS
        for (int i = 0; i < arrowShooters.Count; i++) {
            BArrowShooter bas = arrowShooters[i];

            // Same layout as SetArrowShootersFacing, reapplied every frame from currentDirection.
            // Top and bottom facings space the shooters boxWidth apart along local x, and left and
            // any other value space them along local z, turning them 180, 0, -90 or 90 degrees
            // about y.
            if (currentDirection == BBoard.BoardDirection.ToBottom) {
                bas.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                bas.transform.localPosition = new Vector3(boxWidth * i, arrowYPos, 0);
            } else if (currentDirection == BBoard.BoardDirection.ToTop) {
                bas.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                bas.transform.localPosition = new Vector3(boxWidth * i, arrowYPos, 0);
            } else if (currentDirection == BBoard.BoardDirection.ToLeft) {
                bas.transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
                bas.transform.localPosition = new Vector3(0, arrowYPos, boxWidth * i);
            } else {
                bas.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                bas.transform.localPosition = new Vector3(0, arrowYPos, boxWidth * i);
            }
        }
	}
    
    public void SetupGrabBoxes() {
        Vector3 initialPosition = new Vector3(-0.05f, 1.6f, -0.03f);
        // Board size 3 gives 4.83, 4 gives 3.74, 5 gives 2.95 and 6 gives 2.43; any other size
        // keeps the current boxWidth, which starts at 1.
        if(BChessGameController.Instance.levelInfo.boardSizeX == 4)
            boxWidth = 3.74f;
        else if (BChessGameController.Instance.levelInfo.boardSizeX == 5)
            boxWidth = 2.95f;
        else if (BChessGameController.Instance.levelInfo.boardSizeX == 6)
            boxWidth = 2.43f;
        else if(BChessGameController.Instance.levelInfo.boardSizeX == 3)
            boxWidth = 4.83f;

        for (int i = 0; i < width; i++) {
            // Centres the row on x = 0, so with width 2 and boxWidth 2.43 box 0 sits at -2.43 +
            // 1.215 = -1.215 and box 1 at 1.215.
            initialPosition.x = -(boxWidth * width) / 2 + boxWidth * 0.5f + boxWidth * i;
            // The box is created without a parent, so this localPosition is set in world space,
            // but the stored copy is later read as local to grabBoxesParent.
            Transform grabBox = Instantiate(grabBoxPrefab);
            grabBox.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));
            grabBox.localPosition = initialPosition;

            Bounds box = grabBox.GetComponent<Renderer>().bounds;
            float meshWidth = box.max.x - box.min.x;

            // Scales so the rendered width, measured from the rotated renderer bounds, equals
            // boxWidth; size-3 boards then override this with a fixed scale.
            grabBox.localScale = grabBox.localScale * boxWidth / meshWidth;
            if (BChessGameController.Instance.levelInfo.boardSizeX == 3) {
                grabBox.localScale = new Vector3(2.43f, 2.43f, 1.83f);
            }
            
            grabBoxes.Add(grabBox);
            grabBoxesOriginalPositions.Add(new Vector3(grabBox.localPosition.x, grabBox.localPosition.y, grabBox.localPosition.z));
            grabBoxesOriginalScales.Add(new Vector3(grabBox.localScale.x, grabBox.localScale.y, grabBox.localScale.z));
            boxesState.Add(-1);
            // The home values are recorded first, then the box is parked far away until it is
            // summoned.
            grabBox.localPosition = new Vector3(999, 999, 0);
        }

        // The first box's bounds in this object's space give its height, and the shooters sit 0.7
        // above it. This needs width of at least 1, or the index throws.
        Bounds grabBoxBounds = ROHelper.InverseTransformBounds(transform, grabBoxes[0].GetComponent<MeshRenderer>().bounds);
        arrowYPos = grabBoxBounds.extents.y * 2 + 0.5f + 0.2f;
    }

    public void SetArrowShootersActive(bool act) {
        // The float cast keeps the fraction, so 12 / 5 gives 2.4 where integer division would give
        // 2; a size 6 board gives scale 2.
        float s = 12 / (float)BChessGameController.Instance.levelInfo.boardSizeX;

        foreach (var item in arrowShooters) {
            item.transform.localScale = new Vector3(s, s, s);
            item.gameObject.SetActive(act);
        }
    }

    public void SetArrowShootersFacing(BBoard.BoardDirection direction) {
        currentDirection = direction;
        for (int i = 0; i < arrowShooters.Count; i++) {
            BArrowShooter bas = arrowShooters[i];

            if (direction == BBoard.BoardDirection.ToBottom) {
                bas.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                bas.transform.localPosition = new Vector3(boxWidth * i, arrowYPos, 0);
            } else if (direction == BBoard.BoardDirection.ToTop) {
                bas.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                bas.transform.localPosition = new Vector3(boxWidth * i, arrowYPos, 0);
            } else if (direction == BBoard.BoardDirection.ToLeft) {
                bas.transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
                bas.transform.localPosition = new Vector3(0, arrowYPos, boxWidth * i);
            } else {
                bas.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                bas.transform.localPosition = new Vector3(0, arrowYPos, boxWidth * i);
            }
        }
    }

    public void SetupArrowShooters() {
        for (int i = 0; i < width; i++) {
            Transform bas = Instantiate(arrowShooterPrefab);
            bas.parent = transform;
            bas.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            // Every shooter starts at the local origin at arrowYPos; Update spreads them by
            // boxWidth on the next frame.
            bas.localPosition = new Vector3(0, arrowYPos, 0);
            arrowShooters.Add(bas.GetComponent<BArrowShooter>());
        }
    }

    public void TouchBoardPositionChanged(int x, int y) {
        // The stored coordinates are truncated to int before comparing. The position is recorded
        // on every change, but the sound plays only while summoned and after the 0.6 second timer
        // has run out, which restarts it.
        if ((int) boardPosition.x != x ||(int)boardPosition.y != y) {
            boardPosition = new Vector2(x, y);
            if (_summon) {
                if (positionChangedSoundTimer < 0) {
                    positionChangedSoundTimer = 0.6f;
                    ROAudioData.Instance.PlaySound(ROAudioData.Instance.magicGrabBoxMove);
                }
            }
        }
    }
}
