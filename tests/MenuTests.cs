/*
 * Tests the preloader, home screen, about page, language handling, level menu and scroll snapping
 * by building UI objects in code or through the Scenes builders and then stepping EngineHost time.
 * Tap converts a world position through the canvas camera and presses and releases over two
 * frames. The spies record, in order, the indices that ScrollRectSnap passes by message and by
 * notification, so the two lists can be compared. Tests that load the Splash scene register its
 * builder first.
 */
using System.Collections.Generic;
using System.Linq;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{

    // What ScrollRectSnap sends upwards and posts.
    public class SnapIndexSpy : MonoBehaviour
    {
        /// <summary>
        /// Indices in call order; ScrollSnapMovesAndPostsTheIndex checks that they match the posted
        /// list exactly.
        /// </summary>
        public List<int> sent = new List<int>();
        void REC_ScrollRectChangeToIndex(int index) { sent.Add(index); }
    }
    public class SnapPostSpy : MonoBehaviour
    {
        public List<int> posted = new List<int>();
        /// <summary>
        /// The notification carries the index under the "index" key of its data dictionary.
        /// </summary>
        void REC_ScrollRectChangeToIndex(NotificationCenter.Notification n) { posted.Add((int)n.data["index"]); }
    }

    // The start and the menus.
    public class MenuTests : EngineTest
    {
        /// <summary>
        /// Build index 0 under the name Splash lets level requests and LoadLevel build the home
        /// screen.
        /// </summary>
        static void RegisterSplash() => EngineHost.RegisterScene("Splash", 0, () => Scenes.BuildSplash());

        static void Tap(Transform target)
        {
            // A press in one frame and a release in the next together make a click on whatever
            // lies under that point.
            EngineHost.mousePosition = Scenes.canvasCamera.WorldToScreenPoint(target.position);
            EngineHost.mouseHeld = true; EngineHost.Frame();
            EngineHost.mouseHeld = false; EngineHost.Frame();
        }

        static void Run(float seconds) => EngineHost.RunSeconds(seconds);

        /// <summary>
        /// activeInHierarchy is used so that a hidden parent also counts as hidden.
        /// </summary>
        static bool Shown(Component c) => c.gameObject.activeInHierarchy;

        [Fact]
        public void PreloaderLoadsSplashAfterOneSecondAndClearsLogin()
        {
            RegisterSplash();
            PlayerPrefs.SetInt("login", 1);
            Scenes.BuildPreloader();
            EngineHost.Frame();
            // The preloader clears the login flag on its first frame.
            Assert.Equal(0, PlayerPrefs.GetInt("login"));
            // The Splash request comes after one second: none at 0.95 s, one by 1.05 s.
            Run(0.95f);
            Assert.Null(EngineHost.loadedLevelName);
            Run(0.1f);
            Assert.Equal(new[] { "Splash" }, EngineHost.levelRequests);
            // The load replaces the preloader objects with the built home screen.
            Assert.Null(GameObject.Find("Preloader"));
            Assert.NotNull(GameObject.Find("Canvas/Home/StartButton"));
        }

        [Fact]
        public void HomeFadesInThenStartOpensTheLevelMenu()
        {
            var home = Scenes.BuildSplash();
            EngineHost.Frame();
            home.homeStartButton.Click();   // off while the cover fades: ignored
            // After 3.4 s the black cover has faded, the start button accepts clicks and its pulse
            // keeps its scale within this range.
            Run(3.4f);
            Assert.True(home.homeStartButton.interactable && !Shown(home.homeBlackCover) && Shown(home.homeTransform));
            Assert.InRange(home.homeStartButton.transform.localScale.x, 1.05f, 1.2f);   // the endless pulse
            home.homeStartButton.Click();
            // Start fades through the cover: the home screen swaps for the level menu by 0.85 s,
            // and by 1.7 s the menu is fully opaque and the cover gone.
            Run(0.85f);
            Assert.True(!Shown(home.homeTransform) && Shown(home.levelMenuTransform));
            Run(0.85f);
            Assert.Equal(1f, home.levelMenuTransform.GetComponent<CanvasGroup>().alpha);
            Assert.False(Shown(home.homeBlackCover));
            // Exactly one clip named "button" plays for this notification.
            NotificationCenter.DefaultCenter.PostNotification(home, "PlayButtonSound");
            Assert.Equal("button", AudioSource.played.Single().name);
        }

        static BAboutUsPage AboutPage(Transform parent)
        {
            // The page gets a CanvasGroup because it opens and closes by fading alpha.
            var p = New<CanvasGroup>("AboutUs", parent).gameObject.AddComponent<BAboutUsPage>();
            p.fbButton = New<RectTransform>("FB", p.transform);
            p.twButton = New<RectTransform>("TW", p.transform);
            p.weiboButton = New<RectTransform>("Weibo", p.transform);
            return p;
        }

        /// <summary>
        /// Reads the local x of the three share buttons in a fixed order.
        /// </summary>
        static float[] ShareXs(BAboutUsPage p) => new[] { p.fbButton, p.twButton, p.weiboButton }.Select(b => b.localPosition.x).ToArray();

        [Fact]
        public void AboutPanelLinksAndShareButtons()
        {
            var home = New<BHomeUIController>("Canvas");
            home.homeTransform = New<RectTransform>("Home", home.transform);
            home.homeStartButton = New<Image>("Start", home.homeTransform).gameObject.AddComponent<Button>();
            var about = AboutPage(home.transform);
            about.gameObject.SetActive(false);
            home.aboutusTransform = about.transform;
            home.homeBlackCover = New<Image>("Cover", home.transform);
            Run(3f);
            home.InfoButtonTapped();
            Run(0.45f);
            Assert.Equal(1f, about.GetComponent<CanvasGroup>().alpha);
            // With the default system language the third share button is hidden and the other two
            // sit at -80 and 80.
            Assert.False(about.weiboButton.gameObject.activeSelf);
            Assert.Equal(new[] { -80f, 80f, 0f }, ShareXs(about));
            home.InfoButtonCloseTapped();
            Run(0.45f);
            Assert.False(Shown(about));
            var urls = new List<string>();
            // Each handler opens a link, read back through lastOpenedURL after each call.
            foreach (System.Action link in new System.Action[] { home.FBButtonTapped, home.TWButtonTapped, home.WeiboButtonTapped }) { link(); urls.Add(Application.lastOpenedURL); }
            Assert.Equal(new[] { "http://www.facebook.com/elrivik", "http://www.twitter.com/elrivik", "http://weibo.com/u/1000000001" }, urls);
            // The cross-fade swaps the two transforms at about its midpoint, with the cover
            // showing, and drops the cover by 1.4 s.
            home.BlackLayerFadeFromTransformTo(home.homeTransform, about.transform, 1f);
            Run(0.55f);
            Assert.True(!Shown(home.homeTransform) && Shown(about) && Shown(home.homeBlackCover));
            Run(0.85f);
            Assert.False(Shown(home.homeBlackCover));
            // Under Simplified Chinese the third button shows and the three are spaced 139 apart
            // around 0.
            Application.systemLanguage = SystemLanguage.ChineseSimplified;
            var chinese = AboutPage(null);
            EngineHost.Frame();
            Assert.True(chinese.weiboButton.gameObject.activeSelf);
            Assert.Equal(new[] { -139f, 0f, 139f }, ShareXs(chinese));
        }

        [Fact]
        public void LanguageSwitchesChangeTheTexts()
        {
            var home = New<BHomeUIController>("Home");
            home.dropdownLanguageSelector = New<Dropdown>("Language", home.transform);
            var debug = New<BDebugMultiLanguage>("Debug");
            var seen = new List<string>();
            void Read() { seen.Add(BLogicController.GetTranslation("GAME_INTRO")); }
            // Dropdown values 1, 2, 3 and 0 give the simplified, traditional, traditional and
            // English texts, as the assert below lists.
            foreach (int value in new[] { 1, 2, 3, 0 }) { home.dropdownLanguageSelector.value = value; home.LanguageChanged(); Read(); }
            debug.changeToChineseT(); Read();
            debug.changeToKorean(); Read();   // no Korean: English
            string en = "Push the cubes onto the board to build the target shape.", cn = "把方块推上棋盘，拼出目标图形。", tw = "把方塊推上棋盤，拼出目標圖形。";
            Assert.Equal(new[] { cn, tw, tw, en, tw, en }, seen);
            // The language name stays Korean in both places even though the text falls back to
            // English.
            Assert.Equal(("Korean", "Korean"), (BLogicController.Instance.currentLanguage, LeanLocalization.CurrentLanguage));
        }

        [Fact]
        public void LayoutFollowsTheLanguage()
        {
            // The language is set before the panel wakes, so each component reads Korean when it
            // starts.
            New<BDebugMultiLanguage>("Debug").changeToKorean();
            // They wake when the panel is activated, their fields set.
            Transform panel = New("Panel").transform;
            panel.gameObject.SetActive(false);
            var korean = New("KoreanOnly", panel).AddComponent<BActiveWithLanguage>();
            korean.languages = new List<string> { "Japanese", "Korean" };
            var font = New<Text>("Title", panel).gameObject.AddComponent<BChangeFontWithLanguage>();
            font.defalt_fontsize = 40; font.special_fontsize = 28; font.languages = new List<string> { "Korean" };
            var next = New("Next", panel).AddComponent<BShowNextKoeanText>();
            next.next_koean = New("NextKo", panel).transform;
            next.next_cnt = New("NextCnt", panel).transform;
            next.text = New<TextMeshPro>("NextText", panel);
            var underline = New("Underline", panel).AddComponent<BTextUnderline>();
            underline.underline = New<Text>("Line", panel);
            underline.width_cn = 0.6f;
            panel.gameObject.SetActive(true);
            EngineHost.Frame();
            Assert.True(korean.gameObject.activeSelf);
            // Korean is in the font list, so the special size 28 replaces the default 40.
            Assert.Equal(28, font.GetComponent<Text>().fontSize);
            Assert.True(next.next_koean.gameObject.activeSelf && !next.next_cnt.gameObject.activeSelf);
            // The Korean switch also shows the Korean next object, hides the counter and sets the
            // text size to 23.
            Assert.Equal(23f, next.text.fontSize);
            // width_cn becomes the line's x scale, here under Korean.
            Assert.Equal(new Vector3(0.6f, 1, 0), underline.underline.transform.localScale);
        }

        [Fact]
        public void LevelMenuCardsFocusAndLevelLoad()
        {
            RegisterSplash();
            EngineHost.RegisterScene("chessboard", 1, () => { });
            // One level recorded as played makes the cards played, current, then three locked.
            PlayerPrefs.SetInt(BLogicController.LatestLevelKey + 0, 1);
            var home = Scenes.BuildSplash();
            var menu = Scenes.menu;
            Camera camera = Scenes.sceneCamera;
            Transform cam = camera.transform, content = menu.cardsScrollContent;
            var building = menu.largeSceneObject.GetComponent<BBlockBuilding>();
            // The colour of an unfocused indicator dot, in the 0 to 1 range.
            var dim = new Color(167f / 255, 167f / 255, 167f / 255, 141f / 255);
            Color Dot(int i) => menu.indicators[i].GetComponent<Image>().color;
            home.levelMenuTransform.gameObject.SetActive(true);   // as the Start tap does
            Run(1.1f);
            Assert.Equal(new[] { "card_played", "card", "card_locked", "card_locked", "card_locked" },
                content.Cast<Transform>().Select(c => c.Find("card").GetComponent<Image>().sprite.name));
            // Five dots, 50 apart and centred on 0.
            Assert.Equal(new[] { -100f, -50f, 0f, 50f, 100f }, menu.indicators.Select(d => d.localPosition.x));
            Assert.Equal(new[] { Color.white, dim }, new[] { Dot(0), Dot(1) });
            // The menu opens focused on card 0: the camera sits at its focus position with size
            // 6.3.
            Assert.Equal(6.3f, camera.orthographicSize, 3);
            Assert.True(Vector3.Distance(building.focusCameraPositions[0].position, cam.position) < 1e-3f);
            // Entering swaps the top menu and small scene for the large scene and submenu within
            // 0.7 s.
            menu.EnterSceneTapped();
            Run(0.7f);
            Assert.False(Shown(menu.topmenu) || Shown(menu.smallSceneObject));
            Assert.True(Shown(menu.largeSceneObject) && Shown(menu.submenu));
            Tap(content.GetChild(1));   // a side card scrolls to the centre
            Run(2f);
            // Centring card 1 scrolls the content to x -527.6, moves the bright dot and zooms the
            // camera to 2.61 toward that card's focus object.
            Assert.Equal(-527.6f, content.localPosition.x, 1);
            Assert.Equal(new[] { dim, Color.white }, new[] { Dot(0), Dot(1) });
            Assert.Equal(2.61f, camera.orthographicSize, 3);
            Assert.True(Vector3.Distance((building.focusObjects[1].position - cam.position).normalized, cam.forward) < 1e-3f);
            // A tap on the centred card loads the chessboard with that card's index as the level.
            Tap(content.GetChild(1));   // the centre card loads its level
            Assert.Equal(new[] { "chessboard" }, EngineHost.levelRequests);
            Assert.Equal(1, BLogicController.Instance.CurrentLevel());
            Application.LoadLevel("Splash");
            Transform buttons = New("Levels").transform;
            for (int i = 0; i < 4; i++) New<Button>("Level" + i, buttons);
            // EnterLevelTapped takes the level from the button's sibling index, 3 here, and marks
            // the load as coming from the level index.
            Scenes.menu.EnterLevelTapped(buttons.GetChild(3).GetComponent<Button>());
            Assert.Equal(3, BLogicController.Instance.CurrentLevel());
            Assert.True(BLogicController.Instance.loadLevelFromLevelIndex);
            Assert.Equal("chessboard", EngineHost.loadedLevelName);
        }

        // Four cards 200 apart under a listener; the snapper started.
        static ScrollRectSnap Snapper(out SnapIndexSpy heard, float offsetX = 0)
        {
            heard = New<SnapIndexSpy>("Menu");
            var scroll = New<ScrollRect>("Cards", heard.transform);
            scroll.content = New<RectTransform>("Content", scroll.transform);
            // Cards sit at x 0, 200, 400 and 600, so centring card i needs content x -200i.
            for (int i = 0; i < 4; i++) New<Image>("Card" + i, scroll.content).transform.localPosition = new Vector3(200 * i, 0, 0);
            var snap = scroll.gameObject.AddComponent<ScrollRectSnap>();
            snap.offsetX = offsetX;
            // The frame lets the snapper start and read its cards before the test moves it.
            EngineHost.Frame();
            return snap;
        }

        [Fact]
        public void ScrollSnapMovesAndPostsTheIndex()
        {
            var snap = Snapper(out var heard);
            var post = New<SnapPostSpy>("Observer");
            NotificationCenter.DefaultCenter.AddObserver(post, "REC_ScrollRectChangeToIndex");
            Transform content = snap.scroll.content;
            snap.MoveNext(); Run(2f);
            Assert.Equal(-200f, content.localPosition.x, 1);
            snap.MoveTo(3); Run(2f);
            // On the last card MoveNext starts no lerp and sends nothing.
            snap.MoveNext();   // already the last card
            Assert.False(snap.LerpH);
            snap.MovePrevious(); Run(2f);
            snap.MoveTo(0); EngineHost.Frame();
            // The MoveTo(0) interrupted here never shows up in the sent list.
            snap.OnDrag();   // a drag takes over: the lerp stops
            content.localPosition = new Vector3(-580, 0, 0);
            snap.DragEnd(); Run(2f);
            // x -580 is nearest card 3 at -600, which gives the final 3 that was sent.
            Assert.Equal(-600f, content.localPosition.x, 1);
            Assert.Equal(new[] { 1, 3, 2, 3 }, heard.sent);
            Assert.Equal(heard.sent, post.posted);
        }

        [Fact]
        public void ScrollSnapsToTheNearestCard()
        {
            var snap = Snapper(out _, 100);   // snap points 100, -100, -300, -500
            Transform content = snap.scroll.content;
            // Snap points are 100 - 200i: 260 goes to 0, -190 to 1, the tie at -200 to the lower
            // index 1, -210 to 2, and -900 is held at the last card, 3.
            foreach (var (x, nearest) in new[] { (260f, 0), (-190f, 1), (-200f, 1), (-210f, 2), (-900f, 3) })
            {
                snap.OnDrag();
                content.localPosition = new Vector3(x, 0, 0);
                snap.DragEnd(); Run(2f);
                Assert.Equal(nearest, snap.tarIndex);
                Assert.Equal(100f - 200 * nearest, content.localPosition.x, 1);
            }
            // The centred card has scale 1 and its neighbour is shrunk below 0.8.
            Assert.Equal(1f, content.GetChild(3).localScale.x);
            Assert.True(content.GetChild(2).localScale.x < 0.8f);
            var empty = New<ScrollRect>("Empty");   // no cards: no span to send
            empty.content = New<RectTransform>("Content", empty.transform);
            empty.gameObject.AddComponent<ScrollRectSnap>();
            // With no cards, the test passes when two frames run without throwing.
            EngineHost.Frames(2);
        }

        [Fact]
        public void BackFromALevelOpensTheMenuAtOnce()
        {
            RegisterSplash();
            New<BUIController>("UIRoot", New("Root").transform);
            var back = New<BBackController>("Back");
            EngineHost.Frame();
            // Going back loads Splash with goBackToMenu set, so the home screen skips its intro.
            back.backToHomePage();
            Assert.Equal("Splash", EngineHost.loadedLevelName);
            Assert.True(BLogicController.Instance.goBackToMenu);
            var home = Scenes.home;
            EngineHost.Frame();
            // The first frame clears the flag, hides the home screen and starts from a fully
            // opaque cover.
            Assert.False(BLogicController.Instance.goBackToMenu || Shown(home.homeTransform));
            Assert.Equal(1f, home.homeBlackCover.color.a);
            Run(0.85f);
            // The level menu shows by 0.85 s and is fully opaque with the cover gone by 1.7 s.
            Assert.True(Shown(home.levelMenuTransform));
            Run(0.85f);
            Assert.Equal(1f, home.levelMenuTransform.GetComponent<CanvasGroup>().alpha);
            Assert.False(Shown(home.homeBlackCover));
        }
    }
}
