/*
 * Drives the game's block tutorial and level styles through the simulated engine host. Level
 * builds a minimal scene for a zero-based level: camera, board with hint area, game controller, UI
 * root with camera pan, and canvas. Tutorial then adds the four hint groups and the BBlockTutorial
 * the game starts. The tutorial tests advance its stages by taps, pushes, a camera notification or
 * panning, and check texts, visibility and alpha. Run waits four seconds after each action so
 * fades have ended before the asserts. The remaining tests build single components and check their
 * end states after frames or seconds.
 */
using System.Linq;
using Colorful;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.EngineHost;

namespace Tests
{
    /// <summary>
    /// Empty component assigned to game.bloomEffect, letting the style test see it switched from
    /// disabled to enabled.
    /// </summary>
    public class BloomStandIn : MonoBehaviour { }

    // The tutorial and the level styles.
    public class TutorialStyleTests : EngineTest
    {
        /// <summary>
        /// Set by Level and Tutorial, so each test calls one of them before reading these.
        /// </summary>
        BChessGameController game; BUIController ui; BCameraPan pan; BHintArea hints; Transform canvas;
        Transform[] h;   // fourLines, firstStep, secondStep, secondStep2

        /// <summary>
        /// Adds a GameObject holding a component of type T and returns that component.
        /// </summary>
        static T Add<T>(string name, Transform parent = null) where T : Component => New(name, parent, typeof(T)).GetComponent<T>();
        static string Tr(string key) => BLogicController.GetTranslation(key);
        static bool On(Component c) => c.gameObject.activeSelf;
        static float Alpha(Transform t) => t.GetComponent<SpriteRendererGroup>().alpha;
        /// <summary>
        /// Deactivates and returns the component, so hints and groups start hidden until the code
        /// under test shows them.
        /// </summary>
        static T Off<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }
        /// <summary>
        /// A hidden CanvasGroup under the tutorial canvas, used for the tutorial's hint, sequence
        /// and step groups.
        /// </summary>
        Transform Group(string name) => Off(New<CanvasGroup>(name, canvas)).transform;

        // Scene "chessboard", level 0-based: camera, board with HintArea, controller, "Root/UIRoot", canvas.
        void Level(int level)
        {
            // Clears the static pop-out flag shared with the pop-out tests before the scene is
            // built.
            ROPopoutController.isShowingPopout = false;
            BLogicController.Instance.SetCurrentLevel(level);
            Camera cam = Add<Camera>("Main Camera");
            // Tagged MainCamera, the tag Camera.main looks up.
            cam.tag = "MainCamera";
            BChessboardBase board = Add<BChessboardBase>("ChessBoard");
            board.chessboardTrasform = New("board", board.transform, typeof(BoxCollider), typeof(MeshRenderer)).transform;
            hints = Add<BHintArea>("HintArea", board.transform);
            game = Add<BChessGameController>("GameController");
            game.chessBoardBase = board;
            ui = Add<BUIController>("UIRoot", New("Root").transform);
            pan = ui.camPan = Add<BCameraPan>("CamPan", ui.transform);
            (pan.gameCamera, pan.camParent) = (cam, cam.transform);
            pan.grabber = Add<BoxCollider>("grabber", ui.transform);
            pan.showingSprite = Add<SpriteRenderer>("showing", pan.grabber.transform);
            // The rotate helper text and the grab rotater start hidden; the rotate stage turns
            // both on.
            pan.grbHelper = Off(Add<SpriteRenderer>("rotateText", ui.transform));
            ui.grabRotater = Off(New("grabRotater", ui.transform).transform);
            ui.gameUILayer = New("GameUI", ui.transform, typeof(CanvasGroup), typeof(SpriteRendererGroup)).transform;
            Add<SpriteRenderer>("icon", ui.gameUILayer);
            canvas = New<Canvas>("Canvas").transform;
        }

        // Level 1's tutorial, started by the game; a grab placer and an open target added after the start.
        BBlockTutorial Tutorial()
        {
            Level(0);
            // Builds four hidden hint groups under the hint area, each with a sprite and a star
            // CanvasGroup.
            h = new[] { "fourLines", "firstStep", "secondStep", "secondStep2" }.Select(n =>
            {
                Transform t = Add<SpriteRendererGroup>(n, hints.transform).transform;
                Add<SpriteRenderer>("sprite", t);
                New<CanvasGroup>("star", t);
                return Off(t);
            }).ToArray();
            (hints.fourLinesTransform, hints.firstStepTransform, hints.secondStepTransform, hints.secondStep2Transform) = (h[0], h[1], h[2], h[3]);
            BBlockTutorial tut = Off(New<BBlockTutorial>("Tutorial", canvas));
            tut.mainCanvas = canvas.GetComponent<Canvas>();
            tut.tutBottomTextParent = New("bottom", canvas, typeof(RectTransform), typeof(Image), typeof(SpriteRendererGroup)).transform;
            tut.tutText = New<Text>("text", tut.tutBottomTextParent);
            tut.textNextButton = New("next", canvas, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Image>();
            tut.textNextButtonShape = New<Image>("arrow", tut.textNextButton.transform);
            (tut.tutHintImage, tut.sequenceHintTransform, tut.sequenceBg) = (Group("hintImage"), Group("seqHint"), Group("seqBg"));
            (tut.sequenceTransform, tut.rotateHintTransform, tut.grabberTransform) = (Group("sequence"), Group("rotateHint"), pan.grabber.transform);
            (tut.stepTut1, tut.stepTut2) = (Group("stepTut1").GetComponent<CanvasGroup>(), Group("stepTut2").GetComponent<CanvasGroup>());
            // Assigning the tutorial and running 3 s lets the game start it. The grab placer and
            // the target at (2, 2) are added only afterwards.
            game.tutorial = tut;
            RunSeconds(3);
            game.grabPlacer = Add<BChessboardGrabPlacer>("GrabPlacer");
            Add<BHintPositionObject>("Target").Position = new Vector2(2, 2);
            // Puts h[1], h[2] and h[3] on ring cells (-1, 0), (-1, 1) and (-1, 2), the same cells
            // Push starts from.
            for (int i = 1; i < 4; i++) h[i].position = game.chessBoardBase.GetWorld2DPositionForCellPosition(-1, i - 1, false);
            return tut;
        }

        // A push from ring cell (-1, y), as a release there starts it; first step hinted on y = 0,
        // second on 1, second after a wrong first on 2.
        void Push(int y) => Run(() => game.StartCoroutine(game.PushGrabBox(BBoard.BoardDirection.ToRight, y, new BBoardCell(-1, y))));

        /// <summary>
        /// Runs the action, then four seconds, so every fade checked afterwards has ended.
        /// </summary>
        static void Run(System.Action call) { call(); RunSeconds(4); }
        /// <summary>
        /// Clicks the next button n times, each click followed by four seconds.
        /// </summary>
        static void Tap(BBlockTutorial t, int n = 1) { for (int i = 0; i < n; i++) Run(t.textNextButton.GetComponent<Button>().Click); }

        [Fact]
        public void TutorialRunsItsStagesToTheEnd()
        {
            BBlockTutorial t = Tutorial();
            // At the intro text, panning and board placing are both locked.
            Assert.Equal((Tr("GAME_INTRO"), false, false), (t.tutText.text, pan.canPan, game.canPlaceBoard));
            Tap(t);   // 1
            Assert.Equal((Tr("SEE_THE_STAR_TARGET"), 1f), (t.tutText.text, t.tutHintImage.GetComponent<CanvasGroup>().alpha));
            Tap(t, 2);   // 2, 3: lines bob, then fade out
            Assert.Equal((false, 0f), (On(h[0]), Alpha(h[0])));
            Tap(t);   // 4
            Assert.Equal((Tr("TUT_STEP1"), 34, 1f), (t.tutText.text, t.tutText.fontSize, t.stepTut1.alpha));
            Tap(t);   // 5
            // At stage 5 placing opens, the first-step hint shows and the step-1 card is hidden.
            Assert.Equal((Tr("TUT_PUSH_HERE_FIRST"), true, true, false), (t.tutText.text, game.canPlaceBoard, On(h[1]), On(t.stepTut1)));
            Push(0);   // 6
            // The correct push on y 0 locks placing again and hides the first hint at alpha 0.
            Assert.Equal((Tr("TUT_PUSH_SUCCESS"), false, false, 0f), (t.tutText.text, game.canPlaceBoard, On(h[1]), Alpha(h[1])));
            Tap(t, 2);   // 7, 8
            // Stage 8 unlocks panning and shows the rotater, the helper text and the rotate hint
            // at full alpha.
            Assert.Equal((Tr("TUT_ROTATE"), true, true, true, 1f), (t.tutText.text, pan.canPan, On(ui.grabRotater), On(pan.grbHelper), t.rotateHintTransform.GetComponent<CanvasGroup>().alpha));
            // Posting CamAngleChanged from the pan moves to stage 9. There the second hint on y 1
            // shows, the rotate hint hides and the next button stops being interactable.
            Run(() => NotificationCenter.DefaultCenter.PostNotification(pan, "CamAngleChanged"));   // 9
            Assert.Equal((9, Tr("TUT_PUSH_AGAIN"), true, true, false, false), (t.tutState, t.tutText.text, game.canPlaceBoard, On(h[2]), On(t.rotateHintTransform),
                t.textNextButton.GetComponent<Button>().interactable));
            Push(1);   // 10
            // The push on y 1 finishes the tutorial: the hint is hidden, and the bottom text and
            // its background image fade to alpha 0.
            Assert.Equal((false, 0f, 0f, 0f), (On(h[2]), Alpha(h[2]), t.tutText.color.a, t.tutBottomTextParent.GetComponent<Image>().color.a));
        }

        [Fact]
        public void WrongPushDetourThenPanAdvances()
        {
            BBlockTutorial t = Tutorial();
            // Five taps reach stage 5. Pushing on y 1 instead of y 0 is the wrong step, leaving
            // state 6 with isInWrongStep set and the first hint faded out.
            Tap(t, 5);
            Push(1);   // 99
            Assert.Equal((6, true, Tr("TUT_WRONG_STEP"), false, 0f), (t.tutState, t.isInWrongStep, t.tutText.text, game.canPlaceBoard, Alpha(h[1])));
            Tap(t, 2);   // 7, 8
            // Setting isPanning also reaches stage 9. On the wrong-step path, h[3] (y 2) shows
            // instead of h[2].
            Run(() => pan.isPanning = true);   // as BCameraPan on a drag
            Assert.Equal((9, true, false), (t.tutState, On(h[3]), On(h[2])));
            Push(2);   // 10
            Assert.Equal((false, 0f), (On(h[3]), Alpha(h[3])));
            // Forcing state 130 and calling StepDone ends in state 10 with the wrong-way finish
            // text.
            t.tutState = 130;
            Run(t.StepDone);   // 131
            Assert.Equal((10, Tr("TUT_FINISH_WRONG_WAY")), (t.tutState, t.tutText.text));
        }

        StepTut StepHints(int level)
        {
            Level(level);
            GameObject preview = New("Preview");
            // A two-block preview, built before StepTut so the step hints have blocks to point at.
            for (int i = 0; i < 2; i++) Add<BShowingSequcencePreviewBlock>("block", preview.transform).blockPrefab = New("cube").transform;
            preview.AddComponent<BShowingSeqPreview>();
            StepTut tut = Add<StepTut>("StepTut");
            tut.arrow = New("arrow", preview.transform).transform;
            // The arrow sits at (2, 3, 0); both hints are expected to move onto it.
            tut.arrow.position = new Vector3(2, 3, 0);
            (tut.hint_Step, tut.hint_lastStep) = (New("hint", tut.transform).transform, New("lastHint", tut.transform).transform);
            (tut.text_step, tut.text_lastStep) = (New<Text>("text", tut.hint_Step), New<Text>("text", tut.hint_lastStep));
            Frame();
            return tut;
        }

        [Fact]
        public void StepHintsShowOnLevelsOneToFour()
        {
            StepTut tut = StepHints(1);
            // On level index 1 the component stays active, with both hints hidden until asked for.
            Assert.Equal((true, false, false), (On(tut), On(tut.hint_Step), On(tut.hint_lastStep)));
            game.currentGrabbingBoxIndex = 5;   // clamped to the last block
            tut.showStepText();
            tut.showLastStepText();
            Assert.Equal((Tr("STEP_TUT"), Tr("FINAL_STEP_TUT")), (tut.text_step.text, tut.text_lastStep.text));
            Assert.True(tut.hint_Step.position == tut.arrow.position && tut.hint_lastStep.position == tut.arrow.position);
            // Once the game is finished, showStepText hides the whole component. After a reset,
            // level index 0 leaves it inactive from its first frame.
            BLogicController.Instance.isGameFinished = true;
            tut.showStepText();
            Assert.False(On(tut));
            Reset();
            Assert.False(On(StepHints(0)));
        }

        [Fact]
        public void PreviewStacksTintedBlocksAndDots()
        {
            BLogicController.Instance.SetCurrentLevel(2);   // style 3
            BShowingSequcencePreviewBlock block = Add<BShowingSequcencePreviewBlock>("Block");
            (block.blockPrefab, block.blockNum) = (New<Image>("cube").transform, 3);
            BSeqBgOverride seq = Add<BSeqBgOverride>("SeqBg");
            (seq.seqBg, seq.seqText, seq.seqPanelBg, seq.arrow) = (New<Image>("bg"), New<Text>("text"), New<Image>("panel"), New<Image>("arrow"));
            PBStepSingle dots = Add<PBStepSingle>("Dots");
            dots.singleDotPrefab = Off(New("dot").transform);
            Frame();
            Color orange = new Color32(253, 172, 63, 255);
            // Three preview blocks stack 0.3 apart from 0. Each is half-size, parented to the
            // block and tinted orange (253, 172, 63).
            Assert.Equal(new[] { 0, 0.3, 0.6 }, block.previewBlocks.Select(b => System.Math.Round(b.localPosition.y, 4)));
            Assert.All(block.previewBlocks, b => Assert.True(b.parent == block.transform && b.localScale == Vector3.one * 0.5f && b.GetComponent<Image>().color == orange));
            // Style 3 tints the sequence text and arrow the same orange, and the panel white at
            // alpha 93.
            Assert.Equal((orange, orange, (Color)new Color32(255, 255, 255, 93)), (seq.seqText.color, seq.arrow.color, seq.seqPanelBg.color));
            dots.SetupDots(3);
            // Three dots are spaced 0.5 apart and centred on zero, each active and scaled by 2.
            Assert.Equal(new[] { 0.5f, 0f, -0.5f }, dots.dots.Select(d => d.localPosition.y));
            Assert.All(dots.dots, d => Assert.True(On(d) && d.localScale == Vector3.one * 2));
        }

        [Theory]
        [InlineData(1, false)]
        [InlineData(2, true)]
        public void StyleSetsUpRaisesBoxesAndEnds(int level, bool style3)
        {
            Level(level);
            // Level index 2 gets PBStyle3 and index 1 plain PBStyle2, both held in the same field.
            PBStyle2 style = game.style2 = style3 ? Add<PBStyle3>("Style") : Add<PBStyle2>("Style");
            game.bloomEffect = Add<BloomStandIn>("bloom");
            game.bloomEffect.enabled = false;
            (game.snowingParticle, game.rootAnimator) = (Add<ParticleSystem>("snow"), Add<Animator>("Scenery"));
            PBTapObject[] boxes = Enumerable.Range(0, 3).Select(i => Add<PBTapObject>("box" + i, game.rootAnimator.transform)).ToArray();
            style.nextButton = New("nextButton", null, typeof(tk2dButton), typeof(BoxCollider)).transform;
            style.style2TreeAnimation = Off(Add<Animation>("tree"));
            BUIOverride o = Add<BUIOverride>("UIOverride");
            (o.menuImg, o.rotateImg, o.rotateSpriteRenderer) = (New<Image>("menu"), New<Image>("rotate"), Add<SpriteRenderer>("rotateSprite"));
            Sprite sp = o.menuSp = o.rotateSp = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            Frame();
            // After one frame the next button targets the game, bloom is enabled and snow is off.
            // The next button's collider stays enabled only in style 2.
            Assert.Equal((game.gameObject, true, false, !style3), (style.nextButton.GetComponent<tk2dButton>().targetObject,
                game.bloomEffect.enabled, On(game.snowingParticle), style.nextButton.GetComponent<BoxCollider>().enabled));
            Assert.Equal(style.boardColor, game.chessBoardBase.chessboardTrasform.GetComponent<MeshRenderer>().material.color);
            // Style 3 tints the rotate image and sprite renderer gold (253, 197, 65) and sets the
            // rotate sprite. Style 2 keeps white with no sprite, and the menu sprite stays unset
            // in both.
            Color tint = style3 ? new Color32(253, 197, 65, 255) : Color.white;
            Assert.Equal((style3 ? sp : null, tint, tint, null), (o.rotateImg.sprite, o.rotateImg.color, o.rotateSpriteRenderer.color, o.menuImg.sprite));
            // A fixed seed makes the random box picks repeatable. Thirty camera changes plus a
            // second of animation raise every box to its upDistance.
            Random.seed = 7;
            for (int i = 0; i < 30; i++) style.CameraChanged();
            RunSeconds(1);
            Assert.All(boxes, b => Assert.True(b.isUp && b.transform.localPosition == new Vector3(0, b.upDistance, 0)));
            // With the pan turned to a 90° yaw, OnGameSuccess turns the next button to a 135° yaw
            // while keeping its 30° pitch.
            pan.transform.rotation = Quaternion.Euler(0, 90, 0);
            style.nextButton.rotation = Quaternion.Euler(30, 0, 0);
            style.OnGameSuccess();
            Assert.True(style.nextButton.rotation == Quaternion.Euler(30, 135, 0));
            style.ShowEndAnimation();
            // The end animation plays treeGrow and re-enables the next button's collider.
            Assert.Equal(("treeGrow", true), (style.style2TreeAnimation.lastPlayed, style.nextButton.GetComponent<BoxCollider>().enabled));
        }

        [Fact]
        public void CameraEffectsEaseBackAndSetFilters()
        {
            PBCameraEffectController fx = Add<PBCameraEffectController>("Camera");
            (fx.chromaticAbe, fx.vin) = (fx.gameObject.AddComponent<ChromaticAberration>(), fx.gameObject.AddComponent<VintageFast>());
            fx.chromaticTargetValue = new Vector3(3, 4, 5);
            Frame();
            // The target refraction (3, 4, 5) applies at once. After 1.1 s of a 1 s effect, all
            // three values have eased back to 1.
            fx.ChromaticEffectForDuration(1);
            var c = PBCameraEffectController.Instance.chromaticAbe;
            Assert.Equal((3f, 4f, 5f), (c.RedRefraction, c.GreenRefraction, c.BlueRefraction));
            RunSeconds(1.1f);
            Assert.Equal((1f, 1f, 1f), (c.RedRefraction, c.GreenRefraction, c.BlueRefraction));

            fx.TryStyleForLevel(3);
            // Level 3 picks the F1977 filter at amount 0.35; setStyle5 then switches to Amaro at
            // full amount.
            Assert.Equal((Vintage.InstragramFilter.F1977, 0.35f), (fx.vin.Filter, fx.vin.Amount));
            fx.setStyle5();
            Assert.Equal((Vintage.InstragramFilter.Amaro, 1f), (fx.vin.Filter, fx.vin.Amount));
        }

        [Fact]
        public void SuccessMaskShrinksAndNextFadesIn()
        {
            Level(0);
            BSuccessMenu menu = New<BSuccessMenu>("Success", canvas);
            (menu.maskCircle, menu.successCircle, menu.backgroundWhite) = (New("mask").transform, New("circle").transform, New<Image>("white").transform);
            (menu.nextButtonText, menu.nextButtonArrow) = (New<Text>("text").transform, New<Image>("arrow").transform);
            menu.StartAnimation();
            RunSeconds(0.5f);
            // Half a second in, the success circle is still hidden.
            Assert.False(On(menu.successCircle));
            RunSeconds(0.5f);
            // By one second the circle shows, panning is locked and the game UI, its icon and the
            // next text are transparent.
            Assert.Equal((true, false, 0f, 0f, 0f), (On(menu.successCircle), pan.canPan, ui.gameUILayer.GetComponent<CanvasGroup>().alpha,
                ui.gameUILayer.GetComponentInChildren<SpriteRenderer>().color.a, menu.nextButtonText.GetComponent<Text>().color.a));
            RunSeconds(3.5f);
            // After 4.5 s in all, the mask has grown to 365.76 and the next text and arrow have
            // turned black over a white background.
            Assert.True(menu.maskCircle.localScale == Vector3.one * 365.76f);
            Assert.Equal((Color.white, Color.black, Color.black), (menu.backgroundWhite.GetComponent<Image>().color,
                menu.nextButtonText.GetComponent<Text>().color, menu.nextButtonArrow.GetComponent<Image>().color));
        }

        [Theory]
        [InlineData(3, 1920, 1080, true)]
        [InlineData(9, 1080, 1920, false)]
        public void PauseMenuLayout(int level, float w, float h, bool early)
        {
            BLogicController.Instance.SetCurrentLevel(level);
            Transform c = New<Canvas>("Canvas").transform;
            ((RectTransform)c).sizeDelta = new Vector2(w, h);
            BPauseMenu menu = New<BPauseMenu>("Pause", c);
            (menu.pauseTextParent, menu.howtoreadSteps) = (New("pauseText", menu.transform).transform, New("howTo", menu.transform).transform);
            menu.pauseTextParent.localPosition = new Vector3(0, 500, 0);
            // The how-to steps start in the opposite state to the expected one, so the assert
            // proves the first frame changed them.
            menu.howtoreadSteps.gameObject.SetActive(!early);
            Frame();
            // Landscape at level 3 drops the pause text to y 0 and shows the how-to steps.
            // Portrait at level 9 keeps y 500 and hides them.
            Assert.Equal((early ? 0 : 500, early), (menu.pauseTextParent.localPosition.y, On(menu.howtoreadSteps)));
        }

        [Fact]
        public void TargetPulsesAfterItsTimer()
        {
            PBTargetEffect fx = Add<PBTargetEffect>("Target");
            Transform overlay = (fx.blackOverlay = Add<SpriteRenderer>("overlay", fx.transform)).transform;
            (fx.timerMinMax, fx.startLocalScale, fx.fullLocalScale) = (new Vector2(2, 2), Vector3.one, Vector3.one * 2);
            // Equal min and max fix the timer at 2 s. By 2.4 s the overlay is near its full scale
            // of 2.
            RunSeconds(2.4f);   // up for 0.4 s after 2 s
            Assert.True(overlay.localScale.x > 1.9f);
            RunSeconds(0.5f);
            // Half a second later the pulse has finished and the overlay is back at scale 1.
            Assert.True(overlay.localScale == Vector3.one);
        }
    }
}
