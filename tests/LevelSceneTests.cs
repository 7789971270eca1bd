/*
 * Drives the level scene through EngineHost's simulated frames, mouse state and clock. Each test
 * builds a board, camera rig and game controller in code through Level, or the whole scene through
 * Scenes.BuildChessboard. It then advances frames or seconds and asserts positions, sounds, flags
 * and notification counts. Press, Move, Release and Drag share EngineHost's static mouse state, so
 * a move or release acts on whatever press came before it. Level also stores the rig in the pan
 * field, which Facing and the drag asserts read, so Level must run before them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;
using static UnityEngine.Object;

namespace Tests
{
    // Stands for the board tutorial.
    public class CamAngleSpy : MonoBehaviour
    {
        /// <summary>
        /// Counts the CamAngleChanged messages received; tests compare it with the number of
        /// quarter turns that ended on a new angle.
        /// </summary>
        public int count;
        /// <summary>
        /// Called by name through NotificationCenter once Tutorial has added the spy as an
        /// observer.
        /// </summary>
        void CamAngleChanged() { count++; }
    }

    // The level ("chessboard") scene.
    public class LevelSceneTests : EngineTest
    {
        /// <summary>
        /// Replaced on every Level call; Facing measures its transform when no other is given.
        /// </summary>
        BCameraPan pan;

        // Level 3 (6 by 6) on a 12 by 12 board: cells 2 wide from -6. The camera rig holds the camera and
        // the grabber in front of it.
        BChessGameController Level(bool style2 = false)
        {
            // A showing popout blocks interaction (see CameraPanFollowsCanPanPopupAndFinish), so
            // the flag is cleared before the scene is built.
            ROPopoutController.isShowingPopout = false;
            BLogicController.Instance.SetCurrentLevel(3);
            // The clips get distinct names so Played can count each sound separately from
            // AudioSource.played.
            var a = C<ROAudioData>("Audio");
            (a.rotateStart, a.rotate, a.magicGrabBoxAppear, a.magicGrabBoxMove) = (Clip("rotateStart"), Clip("rotate"), Clip("appear"), Clip("move"));
            Transform root = New("Root").transform;
            var board = C<BoxCollider>("Chessboard", root, typeof(MeshRenderer));
            // A 12 by 12 collider under a 6 by 6 level gives 2-unit cells starting at -6, the
            // figures every position assert below is worked from.
            board.size = V(12, 1, 12);
            var b = C<BChessboardBase>("Board", root);
            b.chessboardTrasform = board.transform;
            (b.chessBoardBlocksParent = New("Blocks", root).transform).position = V(0, 2, 0);
            var g = C<BChessGameController>("GameController", root);
            g.chessBoardBase = b;
            // Fills the four slots of the existing poles array rather than assigning a new array.
            for (int i = 0; i < 4; i++) g.poles[i] = New("Pole" + i, root).transform;

            pan = C<BCameraPan>("CamRig", root);
            // The rig is its own camParent, so turning the rig turns the camera, and Facing reads
            // the rig's yaw.
            pan.camParent = pan.transform;
            (pan.gameCamera = C<Camera>("GameCamera", pan.transform)).transform.localPosition = V(0, 3, -20);
            (pan.grabber = C<BoxCollider>("grabber", pan.transform, typeof(SpriteRenderer))).transform.localPosition = V(0, 3, -15);
            // A 2 by 2 grabber in front of the camera is what a press at the screen centre lands
            // on.
            pan.grabber.size = V(2, 2, 1);
            pan.showingSprite = pan.grabber.GetComponent<SpriteRenderer>();
            pan.grabberChildSprite = C<SpriteRenderer>("Hand", pan.grabber.transform);
            C<BUIController>("UIRoot", root).camPan = pan;
            // The style2 extras are used only by the grabber drag test, which expects at least one
            // of the three tap boxes to be up after a turn.
            if (style2)
            {
                g.style2 = C<PBStyle2>("Style2", root);
                g.style2.nextButton = C<tk2dButton>("Next", root).transform;
                g.bloomEffect = C<Colorful.Vintage>("Bloom", root);
                g.snowingParticle = C<ParticleSystem>("Snow", root);
                g.rootAnimator = C<Animator>("Scenery", root);
                for (int i = 0; i < 3; i++) C<PBTapObject>("Box" + i, g.rootAnimator.transform);
            }
            return g;
        }

        /// <summary>
        /// Creates one object carrying T first, then any extra component types, and returns its T.
        /// </summary>
        static T C<T>(string name, Transform parent = null, params Type[] more) where T : Component
            => New(name, parent, more.Prepend(typeof(T)).ToArray()).GetComponent<T>();
        /// <summary>
        /// 4410 samples at 44100 Hz make a tenth-second mono clip; only its name is checked.
        /// </summary>
        static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);
        /// <summary>
        /// Counts every play of a clip with that name since the test began.
        /// </summary>
        static int Played(string name) => AudioSource.played.Count(p => p.name == name);
        static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
        /// <summary>
        /// The 1e-3 tolerance absorbs float rounding in positions built from cell sizes and
        /// offsets.
        /// </summary>
        static void Near(Vector3 want, Vector3 got) => Assert.True(Vector3.Distance(want, got) < 1e-3f, want + " != " + got);
        void Facing(float want, Transform t = null)
        {
            float yaw = (t ?? pan.transform).eulerAngles.y;
            // Wraps the difference into the range -180 to 180, so 359.95 against 0 gives (359.95 +
            // 540) % 360 - 180 = -0.05 and passes; a turn that ends at 360 also counts as facing
            // 0.
            Assert.True(Math.Abs(((yaw - want) % 360 + 540) % 360 - 180) < 0.1f, "yaw " + yaw);
        }

        static CamAngleSpy Tutorial(BChessGameController g)
        {
            // With isInTut set the controller reports camera turns, and the spy counts them.
            g.isInTut = true;
            var spy = C<CamAngleSpy>("Tutorial");
            NotificationCenter.DefaultCenter.AddObserver(spy, "CamAngleChanged");
            return spy;
        }

        static BHintPositionObject Hint(Vector3 at)
        {
            var h = C<BHintPositionObject>("Target");
            h.transform.position = at;
            (h.hintStar = New("Star", h.transform).transform).gameObject.SetActive(false);
            return h;
        }

        // Its end 2 ahead.
        static BArrowShooter Shooter(GameObject go)
        {
            var s = go.AddComponent<BArrowShooter>();
            s.arrowPrefab = New("Arrow", null, typeof(SpriteRenderer)).transform;
            (s.endPos = New("End", go.transform).transform).localPosition = V(0, 0, 2);
            return s;
        }

        // Press (at the centre: the grabber), move by dx of the screen width, release, let it snap.
        static void Press(float x = 540) { mousePosition = V(x, 960, 0); mouseHeld = true; Frame(); }
        /// <summary>
        /// dx is a fraction of the screen width, so Move(0.2f) shifts the pointer by a fifth of the
        /// width.
        /// </summary>
        static void Move(float dx) { mousePosition.x += dx * Screen.width; Frame(); }
        static void Release() { mouseHeld = false; Frame(); }
        /// <summary>
        /// The two seconds let the snap animation finish before the caller asserts.
        /// </summary>
        static void Drag(float dx, float x = 540) { Press(x); Move(dx); Release(); RunSeconds(2); }

        [Fact]
        public void BoardMapsCellsAndWorld()
        {
            BChessboardBase b = Level().chessBoardBase;
            Frame();
            Assert.Equal(new Vector2(2, 2), b.boardCellSize);
            // Cell (2, 0) has centre x = -6 + 2*2 + 1 = -1 and z = -6 + 0 + 1 = -5.
            Near(V(-1, 1, -5), b.GetWorld2DPositionForCell(new BBoardCell(2, 0)));
            // With false the fraction is kept: 0.5 gives x = -6 + 0.5*2 + 1 = -4, and 1 gives z =
            // -3.
            Near(V(-4, 1, -3), b.GetWorld2DPositionForCellPosition(0.5f, 1, false));
            // By default the fractions are dropped, so (0.5, 2.9) lands on the centre of cell (0,
            // 2), which is (-5, -1).
            Near(V(-5, 1, -1), b.GetWorld2DPositionForCellPosition(0.5f, 2.9f));
            // (-1.6 + 6) / 2 = 2.2 and (3.3 + 6) / 2 = 4.65 fall in cell (2, 4).
            BBoardCell c = b.GetCellFor2DPosition(V(-1.6f, 0, 3.3f));
            Assert.Equal((2, 4), (c.x, c.y));
            // With false, a point off a cell centre comes back unknown, while the exact centre
            // (-1, 3) on the next lines is found.
            Assert.True(b.GetCellFor2DPosition(V(-1.6f, 0, 3.3f), false).isUnknown);
            c = b.GetCellFor2DPosition(V(-1, 1, 3), false);
            Assert.Equal((2, 4, false), (c.x, c.y, c.isUnknown));

            var snapper = C<BChessboardSnapper>("Snapper");   // its bounds and cells set in the inspector
            (snapper.boardBounds, snapper.boardCellSize) = (b.boardBounds, b.boardCellSize);
            // Given the same bounds and cell size, the snapper returns the same cell as a Vector2.
            Assert.Equal(new Vector2(2, 4), snapper.GetCellPositionFor2DPosition(V(-1.6f, 0, 3.3f)));
        }

        [Fact]
        public void LevelStartPutsTargetsAndBlocksOnCells()
        {
            BChessGameController g = Level();
            BHintPositionObject hint = Hint(V(-1.6f, 0, 3.3f));
            var block = C<BBlockObject>("Block", g.chessBoardBase.chessBoardBlocksParent);
            block.transform.position = V(1.2f, 2, -2.9f);
            Frame();
            // The start snaps the hint to cell (2, 4) and moves it onto that cell's centre.
            Assert.Equal(new Vector2(2, 4), hint.Position);
            Near(V(-1, 1, 3), hint.transform.position);
            // The block at (1.2, -2.9) gives 7.2 / 2 = 3.6 and 3.1 / 2 = 1.55, so cell (3, 1) with
            // centre (1, 1, -3).
            Assert.Equal((3f, 1f), (block.Position.x, block.Position.y));
            Near(V(1, 1, -3), block.transform.position);
            // The Position setter moves the block at once and keeps the fraction: (0.5, 2) gives x
            // = -4 and z = -1.
            block.Position = V(0.5f, 2, 0);
            Near(V(-4, 1, -1), block.transform.position);
            // Writing the backing field only takes effect after a frame; cell (4, 4) gives centre
            // (3, 1, 3).
            block._position = V(4, 4, 0);
            Frame();
            Near(V(3, 1, 3), block.transform.position);

            // Showing and then hiding the hint dots toggles each hint's star.
            g.LightupHintDots(true);
            bool lit = hint.hintStar.gameObject.activeSelf;
            g.LightupHintDots(false);
            Assert.True(lit && !hint.hintStar.gameObject.activeSelf);
        }

        [Fact]
        public void GrabBoxesComeGoAndArrowsFaceTheEdge()
        {
            Level();
            var placer = C<BChessboardGrabPlacer>("GrabPlacer");
            placer.transform.position = V(0, 0, -7);
            placer.grabBoxesParent = New("GrabBoxes", placer.transform).transform;
            placer.grabBoxPrefab = C<MeshRenderer>("GrabBox").transform;
            placer.grabBoxPrefab.GetComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, V(1, 1, 0.5f));
            placer.outEffectPrefab = C<ParticleSystem>("OutEffect").transform;
            placer.arrowShooterPrefab = Shooter(New("Shooter")).transform;
            placer.arrowShooterPrefab.gameObject.SetActive(false);
            // A grab-box width of 2 is what makes the second box and shooter exist for the asserts
            // below.
            placer.width = 2;
            Frame();

            placer.SetupGrabBoxes();
            Transform box = placer.grabBoxes[0];
            Near(V(999, 999, 0), box.position);   // parked until summoned
            placer.SetupArrowShooters();
            // ToLeft turns the shooters to a yaw of 270.
            placer.SetArrowShootersFacing(BBoard.BoardDirection.ToLeft);
            placer.SetArrowShootersActive(true);
            Frame();
            Transform arrow = placer.arrowShooters[1].transform;
            Assert.True(arrow.gameObject.activeSelf && arrow.localScale == V(2, 2, 2));   // 12 / 6
            Near(V(0, 1.915f, 2.43f), arrow.localPosition);   // box height + 0.7, one box along
            Assert.Equal(270, arrow.localEulerAngles.y, 2);

            placer.grabBoxesMeshEnable = true;
            // Summoned boxes start 3.5 below their rest point and rise to it.
            Vector3 rest = V(-1.215f, 1.6f, -7.03f), sunk = rest - V(0, 3.5f, 0);
            Near(sunk, box.position);
            Assert.Equal(3, FindObjectsOfType<ParticleSystem>().Length);   // the prefab and two
            RunSeconds(2);
            placer.grabBoxesMeshEnable = true;   // already summoned: no second sound
            Assert.Equal(1, Played("appear"));
            Near(rest, box.position);
            Near(Vector3.one * 2.43f, box.localScale);
            placer.grabBoxesColor = Color.clear;
            Assert.Equal(Color.clear, placer.grabBoxes[1].GetComponent<MeshRenderer>().material.color);

            // The move sound plays only when the cell changes and at least 0.6 s has passed since
            // the last one.
            placer.TouchBoardPositionChanged(2, 3);
            placer.TouchBoardPositionChanged(2, 3);   // same cell
            placer.TouchBoardPositionChanged(3, 3);   // within 0.6 s
            Assert.Equal(1, Played("move"));
            RunSeconds(0.7f);
            placer.TouchBoardPositionChanged(4, 3);
            Assert.Equal(2, Played("move"));

            placer.grabBoxesMeshEnable = false;
            RunSeconds(2);
            Near(sunk, box.position);
            Assert.False(box.gameObject.activeSelf);
            // After SetToPushing the sunk, hidden boxes stay parented to the placer and move with
            // it.
            placer.SetToPushing();
            placer.transform.position += V(1, 0, 0);
            RunSeconds(1);
            Near(sunk + V(1, 0, 0), box.position);   // carried by the placer
        }

        [Fact]
        public void ArrowStreamRunsToItsEnd()
        {
            Level();
            BArrowShooter s = Shooter(New("Shooter"));
            Frame();
            // Child 0 is the End marker, so child 1 is the first arrow spawned.
            Transform first = s.transform.GetChild(1);
            var sprite = first.GetComponent<SpriteRenderer>();
            Assert.InRange(sprite.color.a, 0f, 0.2f);   // fading in
            RunSeconds(0.6f);
            // After 0.6 s the arrow has finished fading in and reached full alpha.
            Assert.Equal(new Color(0.32941176f, 0.32941176f, 0.32941176f, 1), sprite.color);
            Near(V(0, 0, 0.48f), first.position);   // 0.8 a second: gap 0.4 * 12 / 6
            Assert.Equal(3, s.transform.childCount);   // the end, two arrows
            RunSeconds(3);
            Assert.True(first == null);   // faded out at the end and destroyed
        }

        [Fact]
        public void DraggingTheGrabberTurnsTheCameraAQuarter()
        {
            BChessGameController g = Level(true);
            CamAngleSpy tut = Tutorial(g);
            BHintPositionObject hint = Hint(V(1, 0, 1));
            // A fixed seed keeps the random choice of rising tap boxes the same on every run.
            UnityEngine.Random.seed = 5;
            Frame();

            Press();
            Assert.True(pan.isPanning && hint.hintStar.gameObject.activeSelf && Played("rotateStart") == 1);
            Move(0.2f);
            RunSeconds(0.5f);
            // While held the hand sprite sits at alpha 0.3 and doubles to scale 4; after the snap
            // it returns to alpha 0 and scale 2.
            Assert.Equal(0.3f, pan.grabberChildSprite.color.a, 3);
            Near(V(4, 4, 4), pan.grabberChildSprite.transform.localScale);
            Release();
            Assert.Equal((false, 1), (pan.isPanning, Played("rotate")));
            Assert.Contains(g.style2.style2Boxes, b => b.isUp);
            RunSeconds(2);
            // A drag of 0.2 of the width turns 60 degrees (300 per screen width), and the release
            // snaps it to the nearest quarter, 90.
            Facing(90);
            Assert.Equal((false, 1, 0f), (hint.hintStar.gameObject.activeSelf, tut.count, pan.grabberChildSprite.color.a));
            Near(V(2, 2, 2), pan.grabberChildSprite.transform.localScale);
        }

        [Fact]
        public void SnapGoesToTheNearestQuarterTurn()
        {
            CamAngleSpy tut = Tutorial(Level());
            BHintPositionObject hint = Hint(V(1, 0, 1));
            Frame();
            Drag(0);   // a tap: no turn, yet the grabber and hint dots go back
            Assert.Equal((false, 0f), (hint.hintStar.gameObject.activeSelf, pan.grabberChildSprite.color.a));
            Near(V(2, 2, 2), pan.grabberChildSprite.transform.localScale);
            // 0.13 * 300 = 39 degrees, nearer 0 than 90, so the snap turns back and no rotate
            // sound plays.
            Drag(0.13f);   // 39 degrees: back to 0, no rotate sound
            Facing(0);
            Assert.Equal(0, Played("rotate"));
            // -0.17 * 300 = -51, giving 309, which is nearest 270.
            Drag(-0.17f);   // 309 degrees: 270
            Facing(270);
            // 270 + 0.16 * 300 = 318, which rounds up to the 360 quarter.
            Drag(0.16f);   // 318 degrees: 360
            Facing(0);
            Assert.Equal(1, tut.count);   // 270 only: 360 faces 0
        }

        [Fact]
        public void CameraPanFollowsCanPanPopupAndFinish()
        {
            BChessGameController g = Level();
            Frame();
            // With panning off, the grabber is hidden and its sprite fades to alpha 0 within half
            // a second; turning it back on restores both.
            pan.canPan = false;
            RunSeconds(0.5f);
            Assert.Equal((false, 0f), (pan.grabber.gameObject.activeSelf, pan.showingSprite.color.a));
            pan.canPan = true;
            RunSeconds(0.5f);
            Assert.Equal((true, 1f), (pan.grabber.gameObject.activeSelf, pan.showingSprite.color.a));

            // While a popout shows, a drag starts no pan and leaves the rig where it was.
            ROPopoutController.isShowingPopout = true;
            Assert.False(g.CanInteracteWithGame());
            Drag(0.2f);
            Assert.False(pan.isPanning);
            Facing(0);
            ROPopoutController.isShowingPopout = false;

            // Once the game is finished, the rig turns back from 30 to 0 within a second and
            // ignores drags.
            pan.transform.rotation = Quaternion.Euler(0, 30, 0);
            BLogicController.Instance.isGameFinished = true;
            Assert.False(g.CanInteracteWithGame());
            RunSeconds(1);
            Facing(0);
            Drag(0.2f);
            Facing(0);
        }

        // The finger held on board cell (x, y) of the start's level scene.
        static void Hold(float x, float y)
        {
            // Converts the cell's world point to a screen point through the game camera, so the
            // press lands over that cell.
            mousePosition = BUIController.Instance.camPan.gameCamera.WorldToScreenPoint(Scenes.Cell(x, y));
            mouseHeld = true;
            // Half a second lets the grab placer follow the held finger before the caller asserts.
            RunSeconds(0.5f);
        }

        [Fact]
        public void PushingTheBlockOntoTheTargetFinishesTheLevel()
        {
            ROPopoutController.isShowingPopout = false;
            BLogicController.Instance.SetCurrentLevel(3);   // 6 by 6: block on (1, 1), bar on row 5, target on (5, 1)
            // Registering the builder lets the next button reload the chessboard scene.
            RegisterScene("chessboard", 1, () => Scenes.BuildChessboard());
            BChessGameController g = Scenes.BuildChessboard();
            BChessboardGrabPlacer p = g.grabPlacer;
            p.width = 2;
            Frame();
            BBlockObject block = g.chessBoardBase.chessBoardBlocksParent.GetChild(0).GetComponent<BBlockObject>();
            Assert.Equal(0.35f, PBCameraEffectController.Instance.vin.Amount);   // the level's style

            Hold(-1, -1);   // a corner
            Assert.False(p.grabBoxesMeshEnable);
            // Holding off the board beside row 5 centres the placer between lanes 4 and 5 and
            // summons the boxes and shooters.
            Hold(-1, 5);   // pulled back to lanes 4 and 5
            Assert.True(p.grabBoxesMeshEnable && p.arrowShooters[1].gameObject.activeSelf);
            Near(Scenes.Cell(-1, 4.5f), p.transform.position);
            Hold(2, 2);   // on the board
            Assert.False(p.grabBoxesMeshEnable);
            Hold(-1, 5);
            Release();   // the bar fills lane 5
            RunSeconds(1);
            // Releasing on lane 5 fills it with the bar, leaving the block on (1, 1) with nothing
            // grabbed yet.
            Assert.Equal((1f, 1f, 0, false), (block.Position.x, block.Position.y, g.currentGrabbingBoxIndex, p.grabBoxesMeshEnable));
            Hold(-1, 1);
            Release();
            RunSeconds(1);
            // Pushing along lane 1 slides the block to the target (5, 1), finishes the level and
            // stores 4 as the latest level.
            Assert.Equal((5f, 1f, 1, true, 4), (block.Position.x, block.Position.y, g.currentGrabbingBoxIndex,
                BLogicController.Instance.isGameFinished, PlayerPrefs.GetInt(BLogicController.LatestLevelKey + 0)));
            Near(Scenes.Cell(5, 1), block.transform.position);
            Assert.False(p.grabBoxes[0].gameObject.activeSelf);   // sunk back
            RunSeconds(3);
            Assert.True(g.successMenu.successCircle.gameObject.activeSelf);

            Scenes.nextButton.Click();
            // The next button loads the chessboard again at level 4, and the next frame clears the
            // finished flag.
            Assert.Equal(("chessboard", 4), (loadedLevelName, BLogicController.Instance.CurrentLevel()));
            Frame();
            Assert.False(BLogicController.Instance.isGameFinished);
            Scenes.nextButton.Click();   // after the last level
            Assert.Equal(("Splash", true), (loadedLevelName, BLogicController.Instance.goBackToMenu));
        }

        [Fact]
        public void TargetPanTurnsTheTargetAQuarter()
        {
            CamAngleSpy tut = Tutorial(Level());
            pan.enabled = false;   // turns a target instead
            var tp = C<BCamTargetPan>("TargetPan");
            (tp.grabber, tp.grabberChildSprite, tp.gameCamera) = (pan.grabber, pan.grabberChildSprite, pan.gameCamera);
            tp.targetTransform = New("Target").transform;
            Frame();

            // Screen x 100 lies off the grabber, so the drag starts no orbit.
            Drag(0.1f, 100);   // a press off the grabber turns nothing
            Assert.False(tp.orbitingOn);
            Press();
            Move(0.2f);
            // While still held, the target follows the drag: 0.2 * 300 = 60 degrees.
            Facing(60, tp.targetTransform);
            Release();
            RunSeconds(3);
            Facing(90, tp.targetTransform);
            // Unlike the camera pan, the hand sprite returns to scale 1 here.
            Near(Vector3.one, tp.grabberChildSprite.transform.localScale);
            Assert.Equal((0f, 1), (tp.grabberChildSprite.color.a, tut.count));
            // 90 - 0.44 * 300 = -42, that is 318, which snaps to 360 and so adds no tutorial
            // count.
            Drag(-0.44f);   // 318 degrees: 360
            RunSeconds(1);
            Facing(0, tp.targetTransform);
            Assert.Equal(1, tut.count);
        }
    }
}
