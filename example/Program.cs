// The start: does Unity's part and no more. Scenes builds in code what the preloader and "Splash"
// scenes hold (objects, inspector wiring); Main runs the player loop from the preloader, taps
// Start, enters the scene, taps cards and prints what each step left on screen.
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

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Make<T>(string name, Transform parent, Vector2 pos = default(Vector2)) where T : Component
    {
        T c = Make(name, parent, typeof(T)).GetComponent<T>();
        ((RectTransform)c.transform).anchoredPosition = pos;
        return c;
    }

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
        canvasCamera.orthographicSize = Screen.height / 2f;
        canvasCamera.transform.position = new Vector3(0, 0, -100);

        ROAudioData audio = Make<ROAudioData>("Root", null);
        audio.buttonSound = AudioClip.Create("button", 11025, 1, 44100, false);

        // The building: a small preview, and the large one with five parts to focus on.
        Transform smallGroup = Make("SmallScene", null).transform;
        Transform small = Make("SmallBuilding", smallGroup).transform;
        small.localScale = Vector3.one * 0.6f;
        BBlockBuilding large = Make<BBlockBuilding>("LargeBuilding", null);
        large.gameObject.SetActive(false);
        large.focusObjects = new Transform[5];
        large.focusCameraPositions = new Transform[5];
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
        homeUI.homeStartButton.onClick.AddListener(homeUI.HomeStartButtonTapped);
        homeUI.dropdownLanguageSelector = Make<Dropdown>("Language", homeUI.homeTransform, new Vector2(400, 850));

        // Level menu page: top menu with the small building, submenu with the cards and dots.
        Transform page = Make("LevelMenu", canvas, typeof(CanvasGroup), typeof(BLevelMenuPage), typeof(BMenuUIScript)).transform;
        page.gameObject.SetActive(false);
        homeUI.levelMenuTransform = page;
        BMenuUIScript m = page.GetComponent<BMenuUIScript>();
        m.indicators = new List<Transform>();
        m.topmenu = Make("TopMenu", page).transform;
        m.submenu = Make("SubMenu", page, typeof(CanvasGroup)).transform;
        m.submenu.gameObject.SetActive(false);
        m.smallSceneObjects = smallGroup;
        m.smallSceneObject = small;
        m.largeSceneObject = large.transform;
        ScrollRect scroll = Make<ScrollRect>("Cards", m.submenu, new Vector2(0, -200));
        scroll.content = Make<RectTransform>("Content", scroll.transform, new Vector2(-327.6f, 0));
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
        homeUI.homeBlackCover = Make<Image>("BlackCover", canvas);

        snap = m.cardsScrollRectSnap;
        menu = m;
        return home = homeUI;
    }
}

static class Program
{
    static string Shown(Component c) { return c.gameObject.activeInHierarchy ? "shown" : "hidden"; }

    static void Tap(Transform target)
    {
        EngineHost.mousePosition = Scenes.canvasCamera.WorldToScreenPoint(target.position);
        EngineHost.mouseHeld = true; EngineHost.Frame();
        EngineHost.mouseHeld = false; EngineHost.Frame();
    }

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
        EngineHost.RegisterScene("Splash", 0, () => Scenes.BuildSplash());
        EngineHost.RegisterScene("chessboard", 1, () => Console.WriteLine("   [chessboard scene starts]"));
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
        float waited = 1f;
        while (!home.homeStartButton.interactable) { EngineHost.Frame(); waited += 1f / 60; }
        Console.WriteLine($"   start button on at {waited:0.##} s: home {Shown(home.homeTransform)}, cover {Shown(home.homeBlackCover)}, button alpha {home.homeStartButton.image.color.a:0.##}");

        home.homeStartButton.Click();
        EngineHost.RunSeconds(1.7f);
        BMenuUIScript menu = Scenes.menu;
        Console.WriteLine($"3. Start tapped, 1.7 s: home {Shown(home.homeTransform)}, level menu {Shown(menu)} (alpha {menu.GetComponent<CanvasGroup>().alpha:0.##}), cover {Shown(home.homeBlackCover)}");
        Console.WriteLine($"   top menu {Shown(menu.topmenu)}, submenu {Shown(menu.submenu)}, {menu.cardsScrollContent.childCount} cards, {menu.indicatorsParent.childCount} dots and lines");

        menu.EnterSceneTapped();
        EngineHost.RunSeconds(1f);
        Console.WriteLine($"4. Scene entered, 1 s: top menu {Shown(menu.topmenu)}, small building {Shown(menu.smallSceneObject)}, large {Shown(menu.largeSceneObject)}, submenu {Shown(menu.submenu)} (alpha {menu.submenu.GetComponent<CanvasGroup>().alpha:0.##})");
        Cards();

        Tap(menu.cardsScrollContent.GetChild(2));
        EngineHost.RunSeconds(2f);
        Camera cam = Scenes.sceneCamera;
        Console.WriteLine($"5. Card 2 tapped, 2 s: centre card {Scenes.snap.tarIndex}, snapping {Scenes.snap.LerpH}, content x {menu.cardsScrollContent.localPosition.x:0.#}, levels asked [{string.Join(", ", EngineHost.levelRequests)}]");
        Console.WriteLine($"   scene camera: orthographic size {cam.orthographicSize:0.##}, facing {cam.transform.forward}");
        Cards();

        Transform centre = menu.cardsScrollContent.GetChild(Scenes.snap.tarIndex);
        Tap(centre);
        Console.WriteLine($"6. Centre card tapped: levels asked [{string.Join(", ", EngineHost.levelRequests)}], loaded {EngineHost.loadedLevelName}, current level {BLogicController.Instance.CurrentLevel()}");
    }
}
