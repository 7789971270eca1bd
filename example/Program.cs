// The start: does Unity's part and no more. Scenes builds in code what the preloader, "Splash" and
// "chessboard" scenes hold (objects, inspector wiring); Main runs the player loop from the
// preloader, taps Start, enters the scene, taps cards, plays the level the centre card opens and
// prints what each step left on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    // What the last BuildSplash made, for the walk below and the tests.
    public static BHomeUIController home;
    public static BMenuUIScript menu;
    public static ScrollRectSnap snap;
    public static Camera canvasCamera, sceneCamera;
    // What the last BuildChessboard made.
    public static BChessGameController game;
    public static BHintPositionObject target;
    public static Button nextButton;

    /// <summary>
    /// Every object gets a RectTransform first, then the listed component types. SetParent with
    /// worldPositionStays false keeps the child's local values relative to the parent. A null
    /// parent leaves the object at the scene root.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Adds only T beside the RectTransform, so the cast to RectTransform always holds. The given
    /// pos goes into anchoredPosition, which sets the x and y of the local position. It defaults to
    /// zero.
    /// </summary>
    static T Make<T>(string name, Transform parent, Vector2 pos = default(Vector2)) where T : Component
    {
        T c = Make(name, parent, typeof(T)).GetComponent<T>();
        ((RectTransform)c.transform).anchoredPosition = pos;
        return c;
    }

    /// <summary>
    /// A lone root object holding EmptySceneForPreloading. Main builds it directly; the other two
    /// scenes are built only through the delegates Main registers.
    /// </summary>
    public static EmptySceneForPreloading BuildPreloader()
    {
        return Make<EmptySceneForPreloading>("Preloader", null);
    }

    public static BHomeUIController BuildSplash()
    {
        // The scene camera (tagged MainCamera) looks at the building; the canvas camera sees the
        // UI plane z = 0, one unit a pixel, the canvas centre in the screen centre.
        sceneCamera = Make<Camera>("Main Camera", null);
        sceneCamera.tag = "MainCamera";
        sceneCamera.transform.position = new Vector3(0, 8, -12);
        canvasCamera = Make<Camera>("UICamera", null);
        // Orthographic size is half the view height in world units. A 1080 pixel tall screen gives
        // size 540, so the view spans 1080 units.
        canvasCamera.orthographicSize = Screen.height / 2f;
        // The camera sits at z = -100 with the default rotation, looking along +z at the UI plane
        // z = 0.
        canvasCamera.transform.position = new Vector3(0, 0, -100);

        ROAudioData audio = Make<ROAudioData>("Root", null);
        // 11025 samples at 44100 Hz make a silent mono clip of 0.25 s.
        audio.buttonSound = AudioClip.Create("button", 11025, 1, 44100, false);

        // The building: a small preview, and the large one with five parts to focus on.
        Transform smallGroup = Make("SmallScene", null).transform;
        Transform small = Make("SmallBuilding", smallGroup).transform;
        small.localScale = Vector3.one * 0.6f;
        BBlockBuilding large = Make<BBlockBuilding>("LargeBuilding", null);
        large.gameObject.SetActive(false);
        large.focusObjects = new Transform[5];
        large.focusCameraPositions = new Transform[5];
        // For i = 0..4 the parts sit at x = -4, -2, 0, 2, 4 and height i. Each camera position
        // shares its part's x, sits at height 6 and 10 units back, and is tilted 25 degrees down.
        for (int i = 0; i < 5; i++)
        {
            (large.focusObjects[i] = Make("Part" + i, large.transform).transform).localPosition = new Vector3(2 * i - 4, i, 0);
            (large.focusCameraPositions[i] = Make("CamPos" + i, large.transform).transform).localPosition = new Vector3(2 * i - 4, 6, -10);
            large.focusCameraPositions[i].localRotation = Quaternion.Euler(25, 0, 0);
        }

        Transform canvas = Make("Canvas", null, typeof(Canvas)).transform;
        ((RectTransform)canvas).sizeDelta = new Vector2(Screen.width, Screen.height);

        // Card and dot templates (prefabs in the game): active, outside the scroll content.
        Transform templates = Make("Templates", canvas).transform;
        // The canvas camera sees Screen.width / 2 units to each side at one unit a pixel. At x =
        // 5000 the templates are out of view on any screen narrower than 10000 pixels.
        templates.localPosition = new Vector3(5000, 0, 0);
        RectTransform card = Make<RectTransform>("CardTemplate", templates);
        card.sizeDelta = new Vector2(180, 260);
        ((RectTransform)Make<Image>("card", card).transform).sizeDelta = card.sizeDelta;

        // Home page.
        BHomeUIController homeUI = canvas.gameObject.AddComponent<BHomeUIController>();
        homeUI.homeTransform = Make("Home", canvas).transform;
        homeUI.homeBG = Make<Image>("BG", homeUI.homeTransform);
        homeUI.homeStartButton = Make("StartButton", homeUI.homeTransform, typeof(Image), typeof(Button)).GetComponent<Button>();
        ((RectTransform)homeUI.homeStartButton.transform).anchoredPosition = new Vector2(0, -500);
        // This stands in for the inspector's onClick wiring. Main's Click calls on the button
        // reach HomeStartButtonTapped only through this listener.
        homeUI.homeStartButton.onClick.AddListener(homeUI.HomeStartButtonTapped);
        homeUI.dropdownLanguageSelector = Make<Dropdown>("Language", homeUI.homeTransform, new Vector2(400, 850));

        // Level menu page: top menu with the small building, submenu with the cards and dots.
        Transform page = Make("LevelMenu", canvas, typeof(CanvasGroup), typeof(BLevelMenuPage), typeof(BMenuUIScript)).transform;
        page.gameObject.SetActive(false);
        homeUI.levelMenuTransform = page;
        BMenuUIScript m = page.GetComponent<BMenuUIScript>();
        // The list starts empty. Program.Cards indexes it by card number, so it needs at least one
        // entry per card by the time Cards runs.
        m.indicators = new List<Transform>();
        m.topmenu = Make("TopMenu", page).transform;
        // Main reads this CanvasGroup's alpha after entering the scene.
        m.submenu = Make("SubMenu", page, typeof(CanvasGroup)).transform;
        m.submenu.gameObject.SetActive(false);
        m.smallSceneObjects = smallGroup;
        m.smallSceneObject = small;
        m.largeSceneObject = large.transform;
        ScrollRect scroll = Make<ScrollRect>("Cards", m.submenu, new Vector2(0, -200));
        scroll.content = Make<RectTransform>("Content", scroll.transform, new Vector2(-327.6f, 0));
        // The snap component goes on the scroll view's own object and is pointed back at that
        // ScrollRect.
        m.cardsScrollRectSnap = scroll.gameObject.AddComponent<ScrollRectSnap>();
        m.cardsScrollRectSnap.scroll = scroll;
        m.cardsScrollContent = scroll.content;
        m.indicatorsParent = Make<RectTransform>("Indicators", m.submenu, new Vector2(0, -700));
        m.canvasCamera = canvasCamera;
        m.sceneCamera = sceneCamera;
        m.cardTemplate = card;
        m.indicatorTemplate = Make<Image>("IndicatorTemplate", templates).transform;
        m.indicatorLineTemplate = Make<Image>("IndicatorLineTemplate", templates).transform;

        // About page; the black cover over everything.
        BAboutUsPage about = Make("AboutUs", canvas, typeof(CanvasGroup), typeof(BAboutUsPage)).GetComponent<BAboutUsPage>();
        about.fbButton = Make("FB", about.transform).transform;
        about.twButton = Make("TW", about.transform).transform;
        about.weiboButton = Make("Weibo", about.transform).transform;
        about.gameObject.SetActive(false);
        homeUI.aboutusTransform = about.transform;
        // Created last, the cover is the canvas's last child, and UI draws later siblings on top
        // of earlier ones.
        homeUI.homeBlackCover = Make<Image>("BlackCover", canvas);

        snap = m.cardsScrollRectSnap;
        menu = m;
        // The chained assignment sets the static home field and returns the same controller.
        return home = homeUI;
    }

    // The board is 14.58 wide, so that a 6-cell board has cells as wide as its grab boxes (2.43).
    public const float BoardWidth = 14.58f;

    // World position of board cell (x, y) for the current level: x along world x, y along world z.
    public static Vector3 Cell(float x, float y)
    {
        // Cell size is BoardWidth over boardSizeX of scene 0's current level, and that size is
        // used on both axes. With n = 6 the cell is 2.43, so Cell(1, 1) gives (-3.645, 1, -3.645).
        // Cell(-1, y) lands half a cell outside the left edge, at x = -8.505.
        float cell = BoardWidth / BLogicController.Instance.seneInfos[0].levelInfos[BLogicController.Instance.CurrentLevel()].boardSizeX;
        return new Vector3(-BoardWidth / 2 + cell * (x + 0.5f), 1, -BoardWidth / 2 + cell * (y + 0.5f));
    }

    // The current level: a block on (1, 1), a bar on the whole top row and a target on the right
    // edge of row 1; the camera looks down at 45 degrees, the grabber at the bottom of its view.
    public static BChessGameController BuildChessboard()
    {
        int n = BLogicController.Instance.seneInfos[0].levelInfos[BLogicController.Instance.CurrentLevel()].boardSizeX;
        ROAudioData audio = Make<ROAudioData>("Audio", null);
        (audio.rotateStart, audio.rotate, audio.magicGrabBoxAppear, audio.magicGrabBoxMove) = (Clip("rotateStart"), Clip("rotate"), Clip("appear"), Clip("move"));

        // Prefabs: kept under an inactive holder, so only their copies run.
        Transform prefabs = Make("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        BArrowShooter shooter = Make<BArrowShooter>("ArrowShooter", prefabs);
        shooter.arrowPrefab = Make("Arrow", prefabs, typeof(SpriteRenderer)).transform;
        (shooter.endPos = Make("End", shooter.transform).transform).localPosition = new Vector3(0, 0, 2);

        BChessboardBase board = Make<BChessboardBase>("ChessBoard", null);
        BoxCollider boardCollider = Make<BoxCollider>("Board", board.transform);
        boardCollider.size = new Vector3(BoardWidth, 1, BoardWidth);
        boardCollider.gameObject.AddComponent<MeshRenderer>();
        board.chessboardTrasform = boardCollider.transform;
        // Make<T> writes anchoredPosition, so (0, 1) lifts the plane to height 1, the height Cell
        // gives every cell centre. At 60 by 60 the plane reaches well past the 14.58 board. That
        // covers the cells just outside the board that Main touches.
        BoxCollider plane = Make<BoxCollider>("TouchPlane", board.transform, new Vector2(0, 1));
        plane.size = new Vector3(60, 0, 60);
        board.touchRayCastPlane = plane.transform;
        board.chessBoardBlocksParent = Make("Blocks", board.transform).transform;
        BBlockObject block = Make<BBlockObject>("Block", board.chessBoardBlocksParent);
        block.transform.position = Cell(1, 1);
        BBlockObject bar = Make<BBlockObject>("Bar", board.chessBoardBlocksParent);
        bar.transform.position = Cell(0, n - 1);
        // The bar's root is (0, n - 1) and its offsets run (0..n-1, 0). With n = 6 it covers x
        // 0..5 on row 5.
        bar.blockCellShapes = Enumerable.Range(0, n).Select(i => new Vector2(i, 0)).ToList();
        target = Make<BHintPositionObject>("Target", board.transform);
        // The target sits in the same row as the block, in the last column. With n = 6 that is (5,
        // 1).
        target.transform.position = Cell(n - 1, 1);
        (target.hintStar = Make("Star", target.transform).transform).gameObject.SetActive(false);

        BChessGameController g = Make<BChessGameController>("GameController", null);
        g.chessBoardBase = board;
        for (int i = 0; i < 4; i++)
        {
            (g.poles[i] = Make("Pole" + i, board.transform).transform).position = Cell(i % 2 == 0 ? -1 : n, i < 2 ? -1 : n);
        }
        g.grabPlacer = Make<BChessboardGrabPlacer>("GrabPlacer", null);
        g.grabPlacer.grabBoxesParent = Make("GrabBoxes", g.grabPlacer.transform).transform;
        g.grabPlacer.grabBoxPrefab = Make("GrabBox", prefabs, typeof(MeshRenderer)).transform;
        g.grabPlacer.outEffectPrefab = Make("OutEffect", prefabs, typeof(ParticleSystem)).transform;
        g.grabPlacer.arrowShooterPrefab = shooter.transform;

        // Camera rig: turning the rig orbits the camera and the grabber around the board.
        Transform root = Make("Root", null).transform;
        BCameraPan pan = Make<BCameraPan>("CamRig", root);
        // The rig is its own camParent, so rotating this transform carries the camera and
        // everything under it.
        pan.camParent = pan.transform;
        pan.gameCamera = Make<Camera>("GameCamera", pan.transform);
        pan.gameCamera.tag = "MainCamera";
        pan.gameCamera.orthographicSize = 18;
        pan.gameCamera.transform.localPosition = new Vector3(0, 19.5f, -18.5f);
        // The camera sits 19.5 up and 18.5 back, tilted down 45 degrees.
        pan.gameCamera.transform.localRotation = Quaternion.Euler(45, 0, 0);
        // The effect controller's vin is the VintageFast on the same camera. Main reads its Filter
        // and Amount through PBCameraEffectController.Instance.
        pan.gameCamera.gameObject.AddComponent<PBCameraEffectController>().vin = pan.gameCamera.gameObject.AddComponent<Colorful.VintageFast>();
        pan.grabber = Make<BoxCollider>("grabber", pan.gameCamera.transform);
        // In camera space this is 14 below the camera's axis and 5 ahead of it. As a child of the
        // camera, the grabber turns with the rig.
        pan.grabber.transform.localPosition = new Vector3(0, -14, 5);
        pan.grabber.size = new Vector3(3, 3, 1);
        pan.showingSprite = pan.grabber.gameObject.AddComponent<SpriteRenderer>();
        pan.grabberChildSprite = Make<SpriteRenderer>("Hand", pan.grabber.transform);
        BUIController ui = Make<BUIController>("UIRoot", root);
        ui.camPan = pan;
        ui.grabRotater = Make("GrabRotater", ui.transform).transform;
        ui.gameUILayer = Make("GameUI", ui.transform, typeof(CanvasGroup), typeof(SpriteRendererGroup)).transform;

        // The success menu; its next button opens the next level.
        Transform canvas = Make("Canvas", null, typeof(Canvas)).transform;
        // The chained assignment both stores the menu on the controller and keeps a local handle
        // for filling its parts.
        BSuccessMenu success = g.successMenu = Make<BSuccessMenu>("SuccessMenu", canvas);
        success.maskCircle = Make("MaskCircle", success.transform).transform;
        success.backgroundWhite = Make<Image>("White", success.transform).transform;
        success.successCircle = Make("SuccessCircle", success.transform).transform;
        nextButton = Make("NextButton", success.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
        // Main's last step clicks this button; only this listener connects it to NextButtonTapped.
        nextButton.onClick.AddListener(g.NextButtonTapped);
        success.nextButtonText = Make<Text>("Text", nextButton.transform).transform;
        success.nextButtonArrow = Make<Image>("Arrow", nextButton.transform).transform;
        return game = g;
    }

    /// <summary>
    /// 4410 samples at 44100 Hz make a silent 0.1 s mono clip.
    /// </summary>
    static AudioClip Clip(string name) { return AudioClip.Create(name, 4410, 1, 44100, false); }
}

static class Program
{
    /// <summary>
    /// activeInHierarchy is false if the object or any ancestor is inactive, so a child of a hidden
    /// page reads "hidden".
    /// </summary>
    static string Shown(Component c) { return c.gameObject.activeInHierarchy ? "shown" : "hidden"; }

    /// <summary>
    /// The target is projected through the canvas camera, so this suits only objects under the
    /// splash canvas. One frame is held and the next is released, a tap two frames long.
    /// </summary>
    static void Tap(Transform target)
    {
        EngineHost.mousePosition = Scenes.canvasCamera.WorldToScreenPoint(target.position);
        EngineHost.mouseHeld = true; EngineHost.Frame();
        EngineHost.mouseHeld = false; EngineHost.Frame();
    }

    /// <summary>
    /// For each card it prints the sprite name of its "card" child, its world x and its x scale. It
    /// also prints the alpha of the dot with the same index. Format "0.#" prints 327.64 as 327.6. A
    /// card without a sprite, or fewer dots than cards, makes this line throw.
    /// </summary>
    static void Cards()
    {
        Transform content = Scenes.menu.cardsScrollContent;
        for (int i = 0; i < content.childCount; i++)
        {
            Transform c = content.GetChild(i);
            Console.WriteLine($"   card {i}: {c.Find("card").GetComponent<Image>().sprite.name}, x {c.position.x:0.#}, scale {c.localScale.x:0.##}, dot alpha {Scenes.menu.indicators[i].GetComponent<Image>().color.a:0.##}");
        }
    }

    static void Main()
    {
        // The scenes get build indices 0 and 1. They must be registered before the preloader's
        // first frame, which asks for a level to load.
        EngineHost.RegisterScene("Splash", 0, () => Scenes.BuildSplash());
        EngineHost.RegisterScene("chessboard", 1, () => Scenes.BuildChessboard());
        // Saved on the device: levels 1 and 2 played, level 3 the latest; the last session logged in.
        PlayerPrefs.SetInt(BLogicController.LatestLevelKey + 0, 2);
        PlayerPrefs.SetInt("login", 1);

        Scenes.BuildPreloader();
        Console.WriteLine($"1. Preloader built, saved login flag {PlayerPrefs.GetInt("login")}");
        EngineHost.Frame();
        Console.WriteLine($"   first frame: login flag {PlayerPrefs.GetInt("login")}, level loaded: {EngineHost.loadedLevelName ?? "none"}");
        EngineHost.RunSeconds(1.05f);
        Console.WriteLine($"   after 1.05 s: level loaded: {EngineHost.loadedLevelName}, preloader {(GameObject.Find("Preloader") ? "still there" : "gone")}");

        BHomeUIController home = Scenes.home;
        EngineHost.RunSeconds(1f);
        Console.WriteLine($"2. Home screen, 1 s in: home {Shown(home.homeTransform)}, cover alpha {home.homeBlackCover.color.a:0.##}, start interactable {home.homeStartButton.interactable}");
        home.homeStartButton.Click();   // a tap while the button is off does nothing
        // The count starts at 1 for the second already run. Each frame adds 1/60, so 30 more
        // frames report 1.5 s. The loop has no limit if the button never turns interactable.
        float waited = 1f;
        while (!home.homeStartButton.interactable) { EngineHost.Frame(); waited += 1f / 60; }
        Console.WriteLine($"   start button on at {waited:0.##} s: home {Shown(home.homeTransform)}, cover {Shown(home.homeBlackCover)}, button alpha {home.homeStartButton.image.color.a:0.##}");

        home.homeStartButton.Click();
        EngineHost.RunSeconds(1.7f);
        BMenuUIScript menu = Scenes.menu;
        Console.WriteLine($"3. Start tapped, 1.7 s: home {Shown(home.homeTransform)}, level menu {Shown(menu)} (alpha {menu.GetComponent<CanvasGroup>().alpha:0.##}), cover {Shown(home.homeBlackCover)}");
        Console.WriteLine($"   top menu {Shown(menu.topmenu)}, submenu {Shown(menu.submenu)}, {menu.cardsScrollContent.childCount} cards, {menu.indicatorsParent.childCount} dots and lines");

        // Entering the scene is called directly on the menu, not through a tap.
        menu.EnterSceneTapped();
        EngineHost.RunSeconds(1f);
        Console.WriteLine($"4. Scene entered, 1 s: top menu {Shown(menu.topmenu)}, small building {Shown(menu.smallSceneObject)}, large {Shown(menu.largeSceneObject)}, submenu {Shown(menu.submenu)} (alpha {menu.submenu.GetComponent<CanvasGroup>().alpha:0.##})");
        Cards();

        // The card is tapped through the canvas camera while its position is still the one the
        // scroll content gives it.
        Tap(menu.cardsScrollContent.GetChild(2));
        EngineHost.RunSeconds(2f);
        Camera cam = Scenes.sceneCamera;
        Console.WriteLine($"5. Card 2 tapped, 2 s: centre card {Scenes.snap.tarIndex}, snapping {Scenes.snap.LerpH}, content x {menu.cardsScrollContent.localPosition.x:0.#}, levels asked [{string.Join(", ", EngineHost.levelRequests)}]");
        Console.WriteLine($"   scene camera: orthographic size {cam.orthographicSize:0.##}, facing {cam.transform.forward}");
        Cards();

        // The card the snap settled on, read by tarIndex after the 2 s wait.
        Transform centre = menu.cardsScrollContent.GetChild(Scenes.snap.tarIndex);
        Tap(centre);
        Console.WriteLine($"6. Centre card tapped: levels asked [{string.Join(", ", EngineHost.levelRequests)}], loaded {EngineHost.loadedLevelName}, current level {BLogicController.Instance.CurrentLevel()}");

        BChessGameController game = Scenes.game;
        // One frame lets the newly loaded level scene start before its state is printed.
        EngineHost.Frame();
        Console.WriteLine($"7. Level scene started: board {game.levelInfo.boardSizeX} by {game.levelInfo.boardSizeX}, {Blocks()}, target on ({Scenes.target.Position.x}, {Scenes.target.Position.y}), finished {BLogicController.Instance.isGameFinished}, camera filter {PBCameraEffectController.Instance.vin.Filter} {PBCameraEffectController.Instance.vin.Amount}");

        Transform rig = BUIController.Instance.camPan.camParent;
        Camera gameCamera = BUIController.Instance.camPan.gameCamera;
        // The grabber is a world object under the game camera, so it is projected through that
        // camera, not the canvas camera.
        EngineHost.mousePosition = gameCamera.WorldToScreenPoint(BUIController.Instance.camPan.grabber.transform.position);
        EngineHost.mouseHeld = true; EngineHost.Frame();
        // The drag happens in a single held frame. On a 1920 pixel wide screen it moves 576
        // pixels.
        EngineHost.mousePosition.x += 0.3f * Screen.width; EngineHost.Frame();
        EngineHost.mouseHeld = false; EngineHost.Frame();
        EngineHost.RunSeconds(2);
        Console.WriteLine($"8. Grabber dragged right 0.3 of the screen: camera rig turned to {rig.eulerAngles.y:0.#} degrees");

        int n = game.levelInfo.boardSizeX;
        BChessboardGrabPlacer placer = game.grabPlacer;
        // Both ring cells are just left of the board: the bar's row n - 1, and row 1, shared by
        // the block and the target. With n = 6 they are (-1, 5) and (-1, 1). Each touch is held
        // 0.5 s, then released for 1 s.
        foreach (Vector2 ring in new[] { new Vector2(-1, n - 1), new Vector2(-1, 1) })
        {
            EngineHost.mousePosition = gameCamera.WorldToScreenPoint(Scenes.Cell(ring.x, ring.y));
            EngineHost.mouseHeld = true; EngineHost.RunSeconds(0.5f);
            Console.WriteLine($"9. Touch on ring cell ({ring.x}, {ring.y}): grab placer at {placer.transform.position}, facing {placer.currentDirection}, boxes summoned {placer.grabBoxesMeshEnable}, arrows {Shown(placer.arrowShooters[0])}");
            EngineHost.mouseHeld = false; EngineHost.RunSeconds(1);
            Console.WriteLine($"   released: {Blocks()}, pushes done {game.currentGrabbingBoxIndex}, finished {BLogicController.Instance.isGameFinished}");
        }
        // The 3 s wait comes before the saved level and the success menu are read.
        EngineHost.RunSeconds(3);
        Console.WriteLine($"10. Saved latest level {PlayerPrefs.GetInt(BLogicController.LatestLevelKey + 0)}; success menu: circle {Shown(game.successMenu.successCircle)}, next text alpha {game.successMenu.nextButtonText.GetComponent<Text>().color.a:0.##}");

        // Click goes through the listener added in BuildChessboard. The following frame lets the
        // next level scene start before Scenes.game is read.
        Scenes.nextButton.Click();
        EngineHost.Frame();
        Console.WriteLine($"11. Next tapped: levels asked [{string.Join(", ", EngineHost.levelRequests)}], current level {BLogicController.Instance.CurrentLevel()}, new board {Scenes.game.levelInfo.boardSizeX} by {Scenes.game.levelInfo.boardSizeX}, {Blocks()}");
    }

    static string Blocks()
    {
        // FindObjectsOfType returns only active objects, in no set order, so the list order may
        // vary.
        return string.Join(", ", UnityEngine.Object.FindObjectsOfType<BBlockObject>().Select(b => $"{b.name} on ({b.Position.x}, {b.Position.y})"));
    }
}
