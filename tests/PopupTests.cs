/*
 * Exercises the game's pop-up and dialog components inside a simulated engine host. Each test
 * builds the GameObjects it needs, wires their fields by hand, advances frames or seconds through
 * EngineHost, and asserts on texts, sprites, sort orders and animation end states. It also checks
 * the calls recorded by AndroidJavaObject or Application.lastOpenedURL. The two ROPopoutController
 * tests share that class's static queue and shown flag, so both clear them first through
 * EmptyQueue. They also register each prefab under its resource path before calling the Create
 * method that loads it. The ROWindowsHelper tests build one helper whose four confirm-window
 * fields all point at a single template.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Pop = global::ROPopoutController;
using AlertType = global::ROPopoutController.PopoutWindowAlertType;
using ActionType = global::ROPopoutController.PopoutWindowAlertActionType;

namespace Tests
{
    public class PopupTests : EngineTest
    {
        /// <summary>
        /// Makes a 4×4 sprite from a fresh texture. Each call gives a distinct sprite, which the
        /// identity checks (Assert.Same, ==) rely on to tell the filled, empty, video and purchase
        /// sprites apart.
        /// </summary>
        static Sprite Art() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);

        // Pop-out prefab: controller on the root; its canvas holds the dim layer and the window with
        // texts and buttons wired to the controller.
        static Pop PopoutPrefab(string path)
        {
            // The root carries only a RectTransform and the controller. The canvas, dim layer and
            // window are built beneath it so the tests can read them back through the controller's
            // fields.
            var c = New(path, null, typeof(RectTransform), typeof(Pop)).GetComponent<Pop>();
            c.rootCanvas = New<Canvas>("Canvas", c.transform);
            c.blackLayer = New<Image>("Black", c.rootCanvas.transform);
            c.alertWindow = New<CanvasGroup>("Window", c.rootCanvas.transform);
            Transform w = c.alertWindow.transform;
            c.titleText = New<Text>("Title", w); c.messageText = New<Text>("Message", w);
            c.confirmButton = New<Button>("Confirm", w); c.cancelButton = New<Button>("Cancel", w); c.okayButton = New<Button>("Okay", w);
            // Confirm and Okay both call ConfirmTapped, so a one-button alert answers OnConfirm
            // just as a confirmed two-button alert does. Only Cancel calls CancelTapped.
            c.confirmButton.onClick.AddListener(c.ConfirmTapped);
            c.okayButton.onClick.AddListener(c.ConfirmTapped);
            c.cancelButton.onClick.AddListener(c.CancelTapped);
            // Registers the root under the path so the controller's Create methods can instantiate
            // it. The clones come back named path + "(Clone)", which the queue test compares.
            EngineHost.RegisterResource(path, c.gameObject);
            return c;
        }

        static void EmptyQueue()
        {
            // Without this reset, pop-outs left by an earlier test would keep isShowingPopout
            // true, and a new pop-out would wait in pendingPopouts instead of showing.
            Pop.pendingPopouts.Clear();
            Pop.isShowingPopout = false;
        }

        [Fact]
        public void PurchasePopoutShowsTextsAndStoredPrice()
        {
            BPurchasePopout Build()
            {
                var b = New<BPurchasePopout>("Purchase");
                b.titleText = New<Text>("T", b.transform); b.msgText = New<Text>("M", b.transform);
                b.upgradeText = New<Text>("U", b.transform); b.priceText = New<Text>("P", b.transform);
                // One frame lets the component fill the four texts before the asserts read them.
                EngineHost.Frame();
                return b;
            }
            BPurchasePopout p = Build();
            Assert.Equal(new[] { "Unlock all levels", "Upgrade once to play every level.", "Upgrade now", "$1.99" },
                new[] { p.titleText, p.msgText, p.upgradeText, p.priceText }.Select(t => t.text));

            // GetPriceCallBack only stores the new price. The label keeps "$1.99" until
            // refreshPrice copies the stored value across.
            p.GetPriceCallBack("€2,29");   // stored only
            Assert.Equal("$1.99", p.priceText.text);
            p.refreshPrice();
            Assert.Equal("€2,29", p.priceText.text);

            // After the reset the language is switched to Chinese before building, so the freshly
            // built popout shows the Chinese default price rather than the English one.
            EngineHost.Reset();   // Chinese default price
            BLogicController.Instance.ChangeLanguageToChinese();
            Assert.Equal("¥3元", Build().priceText.text);
        }

        [Fact]
        public void WatchVideoPopoutCountsViewsThenOffersPurchase()
        {
            BWatchVideoPopout Build()
            {
                var v = New<BWatchVideoPopout>("Video");
                v.titleText = New<Text>("T", v.transform); v.msgText = New<Text>("M", v.transform);
                v.priceText = New<Text>("P", v.transform); v.confirmBg = New<Image>("Bg", v.transform);
                v.sp_video = Art(); v.sp_purchase = Art();
                EngineHost.Frame();
                return v;
            }
            // With one of three free views used, the message reads 2/3, the confirm background
            // shows the video sprite and the price label stays hidden.
            PlayerPrefs.SetInt(BLogicController.WatchedVideoTimesKey, 1);
            BWatchVideoPopout a = Build();
            Assert.Equal("Watch a video to unlock", a.titleText.text);
            Assert.Equal("Free views left: 2/3.", a.msgText.text);
            Assert.True(a.confirmBg.sprite == a.sp_video && !a.priceText.gameObject.activeSelf);

            // With all three views used, the count reads 0/3. The button then switches to the
            // purchase sprite and shows the stored "price" preference.
            PlayerPrefs.SetInt(BLogicController.WatchedVideoTimesKey, 3);
            PlayerPrefs.SetString("price", "£1.79");
            BWatchVideoPopout b = Build();
            Assert.Equal("Free views left: 0/3.", b.msgText.text);
            Assert.True(b.confirmBg.sprite == b.sp_purchase && b.priceText.gameObject.activeSelf);
            Assert.Equal("£1.79", b.priceText.text);
        }

        [Fact]
        public void RatingFillsStarsAndPicksStoreOrMail()
        {
            var r = New<BRateController>("Rate");
            r.rateStarSprite = Art(); r.rateStarEmptySprite = Art();
            r.star1 = New<Image>("1", r.transform); r.star2 = New<Image>("2", r.transform); r.star3 = New<Image>("3", r.transform);
            r.star4 = New<Image>("4", r.transform); r.star5 = New<Image>("5", r.transform);
            Image[] stars = { r.star1, r.star2, r.star3, r.star4, r.star5 };
            EngineHost.Frame();
            // Before any tap, every star shows the empty sprite.
            Assert.All(stars, s => Assert.Same(r.rateStarEmptySprite, s.sprite));

            // Tapping star 3 fills stars 1 to 3 only. At three stars rateTheGame opens a mailto:
            // link, while after a four-star tap it opens the store page.
            r.starButtonTapped(3);
            Assert.Equal(new[] { true, true, true, false, false }, stars.Select(s => s.sprite == r.rateStarSprite));
            r.rateTheGame();
            Assert.StartsWith("mailto:", Application.lastOpenedURL);

            r.starButtonTapped(4);
            r.rateTheGame();
            Assert.StartsWith("https://play.google.com/store/apps/details", Application.lastOpenedURL);
        }

        [Fact]
        public void ShareCardFollowsStyleAndSharesThroughDevice()
        {
            // Level index 2 selects style 3, so the card is expected to take shareBg[2], the third
            // of the five sprites.
            BLogicController.Instance.SetCurrentLevel(2);   // style 3
            var s = New<BShareController>("Share");
            s.shareImg = New<Image>("Card", s.transform);
            s.shareBg = Enumerable.Range(1, 5).Select(i => Art()).ToArray();
            EngineHost.Frame();
            // The share panel ends its first frame inactive, while the card sprite has already
            // been chosen.
            Assert.False(s.gameObject.activeSelf);
            Assert.Same(s.shareBg[2], s.shareImg.sprite);

            s.ShareButtonTapped();
            // AndroidJavaObject records calls instead of reaching a device. Single() proves the
            // share made exactly one call, ShareApp with the message, the title and the screenshot
            // path.
            AndroidJavaObject.RecordedCall call = AndroidJavaObject.calls.Single();
            Assert.Equal("ShareApp", call.method);
            Assert.Equal(new object[] {
                "I solved this puzzle! Try it: https://play.google.com/store/apps/details?id=com.example.puzzleblocks",
                "Share", BLogicController.Instance.screenShotPath }, call.args);
        }

        [Fact]
        public void NativeBridgeAsksDeviceAndPaymentWaitsForLogin()
        {
            RONativeBridge bridge = RONativeBridge.Instance;
            // Each bridge request becomes a recorded call. onPay and both buyProduct requests turn
            // into login, while the rest map to GetPurchases (with the product id as its only
            // argument), GetProductPrice and showExit.
            bridge.onPay("menu");
            bridge.buyProduct("menu");
            bridge.buyProduct("unlock_levels");
            bridge.checkIfPurchase("unlock_levels");
            bridge.getProductPrice("unlock_levels");
            bridge.showExit();
            Assert.Equal(new[] { "login", "login", "login", "GetPurchases", "GetProductPrice", "showExit" },
                AndroidJavaObject.calls.Select(c => c.method));
            Assert.Equal("unlock_levels", AndroidJavaObject.calls[3].args.Single());
            // CallFromUnity("GetPrice") returns an empty string here. No "login" preference gets
            // written, because the recorded calls never reply.
            Assert.Equal("", bridge.CallFromUnity("GetPrice"));
            Assert.False(PlayerPrefs.HasKey("login"));   // the device never answers
        }

        [Fact]
        public void PopoutQueueShowsEachCreateCallInOrder()
        {
            EmptyQueue();
            Time.timeScale = 0;   // paused: the pop-ups still play
            // Eight prefab paths: index 0 is the plain "Windows/PopoutConfirm", index 1 the
            // "RORes/Windows/PopoutConfirm" copy, and the rest append a kind name. For example,
            // "Rate" gives "Windows/PopoutConfirmRate".
            string[] paths = new[] { "", "RORes/", "Rate", "Back", "Quit", "Purchase", "UpgradeSuccess", "WatchVideo" }
                .Select(x => x == "RORes/" ? x + "Windows/PopoutConfirm" : "Windows/PopoutConfirm" + x).ToArray();
            foreach (string p in paths) PopoutPrefab(p);
            var answers = new List<string>();
            // Each callback records the alert's title followed by the action, so alert "A"
            // confirmed adds "AOnConfirm".
            System.Action<Pop, ActionType> act = (p, t) => answers.Add(p._title + t);
            var pops = new[] {
                Pop.CreatePopoutAlert("A", "a", AlertType.ConfrimOrCancel, act, "con"),
                Pop.CreatePopoutAlert("B", "b", AlertType.ConfrimMessage, act),
                Pop.CreatePopoutAlertByFile("C", "c", AlertType.ConfrimMessage, act),
                Pop.CreateRatePopoutAlert("D", "d", AlertType.ConfrimOrCancel, act),
                Pop.CreateHintPopoutAlert("E", "e", AlertType.ConfrimOrCancel, act),
                Pop.CreateQuitPopoutAlert("F", "f", AlertType.ConfrimOrCancel, act),
                Pop.CreatePurchasePopoutAlert("G", "g", AlertType.ConfrimOrCancel, act),
                Pop.CreatePurchaseSuccessPopoutAlert("H", "h", AlertType.ConfrimMessage, act),
                Pop.CreateWatchVideoPopoutAlert("I", "i", AlertType.ConfrimOrCancel, act) };
            // The first two alerts both load the plain prefab, so the expected names repeat
            // paths[0]. Every instance is a clone named path + "(Clone)".
            Assert.Equal(new[] { paths[0], paths[0] }.Concat(paths.Skip(1)).Select(p => p + "(Clone)"), pops.Select(p => p.name));
            // Only the first alert shows at once; the other eight wait in pendingPopouts in the
            // order they were created.
            Assert.Equal(pops.Skip(1), Pop.pendingPopouts);

            for (int i = 0; i < pops.Length; i++)
            {
                // Each pass gives two frames for the next queued alert to show, then checks that
                // it alone has an active canvas. Unity's bool test in the filter skips alerts
                // already destroyed.
                EngineHost.Frames(2);
                Pop p = pops[i];
                Assert.Equal(new[] { p }, pops.Where(x => x && x.rootCanvas.gameObject.activeSelf));
                // Two-button alerts show Confirm and Cancel and hide Okay; one-button alerts show
                // only Okay.
                bool two = p._type == AlertType.ConfrimOrCancel;
                Assert.Equal(new[] { two, two, !two }, new[] { p.confirmButton, p.cancelButton, p.okayButton }.Select(b => b.gameObject.activeSelf));
                // 0.6 s is enough for the entry animation to finish: the window rests at the
                // origin and the dim layer reaches alpha 0.6.
                EngineHost.RunSeconds(0.6f);
                Assert.Equal(Vector3.zero, p.alertWindow.transform.localPosition);
                // Two-button alerts at even indices are confirmed and at odd ones cancelled. So D
                // (index 3) and F (index 5) answer OnCancel, while B at index 1 is one-button and
                // answers OnConfirm through Okay.
                Assert.Equal(0.6f, p.blackLayer.color.a, 3);
                (two ? (i % 2 == 0 ? p.confirmButton : p.cancelButton) : p.okayButton).Click();
                EngineHost.RunSeconds(0.65f);
                // Unity's overloaded bool is false once the object is destroyed, so this proves
                // the alert removed itself within 0.65 s of the tap.
                Assert.False(p);
            }
            Assert.Equal("AOnConfirm BOnConfirm COnConfirm DOnCancel EOnConfirm FOnCancel GOnConfirm HOnConfirm IOnConfirm",
                string.Join(" ", answers));
            // After the ninth alert closes nothing is pending, so the shown flag drops back to
            // false.
            Assert.False(Pop.isShowingPopout);

            // A message has no buttons: 40 characters stay 2.6 s, then fade 0.4 s.
            Pop m = Pop.CreatePopoutMessage(new string('x', 40));
            // A message pop-out shows its canvas with Okay hidden. At 2.9 s it still exists, and
            // 0.2 s later (3.1 s in all) it is gone.
            Assert.True(m.rootCanvas.gameObject.activeSelf && !m.okayButton.gameObject.activeSelf);
            EngineHost.RunSeconds(2.9f);
            Assert.True(m);
            EngineHost.RunSeconds(0.2f);
            Assert.False(m);
        }

        [Fact]
        public void PopoutDismissesAfterTapOnlyOnce()
        {
            EmptyQueue();
            PopoutPrefab("Windows/PopoutConfirmQuit");
            var answers = new List<ActionType>();
            Pop p = Pop.CreateQuitPopoutAlert("Quit?", "Leave the game", AlertType.ConfrimOrCancel, (c, t) => answers.Add(t));
            EngineHost.Frame();
            // The first tap answers OnConfirm. The Cancel tap right after and a Confirm tap three
            // frames later are both ignored, so the callback sees a single answer.
            p.confirmButton.Click();
            p.cancelButton.Click();
            EngineHost.Frames(3);
            p.confirmButton.Click();
            Assert.Equal(new[] { ActionType.OnConfirm }, answers);
            Assert.True(Pop.isShowingPopout);   // still fading out
            Pop next = Pop.CreateQuitPopoutAlert("Next", "n", AlertType.ConfrimOrCancel, null);   // queued behind it
            // 0.45 s completes the fade-out: the first pop-out is destroyed and the queued one
            // takes over, so the shown flag stays true.
            EngineHost.RunSeconds(0.45f);
            Assert.True(!p && next.rootCanvas.gameObject.activeSelf && Pop.isShowingPopout);
        }

        // Helper on the UI canvas with its prefabs wired in the inspector.
        static ROWindowsHelper Helper()
        {
            // The canvas is sized 1242 × 2280, which puts its centre at (621, 1140), the position
            // later expected for the dim layer.
            var h = New("UI", null, typeof(RectTransform), typeof(Canvas), typeof(ROWindowsHelper)).GetComponent<ROWindowsHelper>();
            ((RectTransform)h.transform).sizeDelta = new Vector2(1242, 2280);
            h.blackLayerPrefab = New("BlackLayer", null, typeof(RectTransform), typeof(Canvas), typeof(Image)).transform;
            var c = New("Confirm", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(ROConfirmController)).GetComponent<ROConfirmController>();
            c.titleText = New<Text>("Title", c.transform); c.contentText = New<Text>("Content", c.transform);
            c.confirmButton = New<Button>("Ok", c.transform); c.cancelButton = New<Button>("Cancel", c.transform);
            // All four window kinds share one template, so the tests tell them apart only by sort
            // order, cancel button and animation.
            h.confirmWindowPrefab = h.confirmWindowPrefab_noCoins = h.confirmWindowPrefab_buyDone = h.confirmWindowPrefab_Fever = c.transform;
            Transform loading = New("Loading", null, typeof(RectTransform), typeof(Canvas)).transform;
            // The template's label starts as "Please wait", which PopLoadingWindow keeps when it
            // is given an empty message.
            New<Text>("Label", loading).text = "Please wait";
            New("Spinner", loading, typeof(SpriteRenderer));
            h.loadingWindowPrefab = loading;
            return h;
        }

        /// <summary>
        /// Dim layers are the helper's direct children named BlackLayer…; the trailing &amp;&amp; t
        /// drops ones already destroyed.
        /// </summary>
        static Transform[] DimLayers(ROWindowsHelper h) =>
            h.transform.Cast<Transform>().Where(t => t.name.StartsWith("BlackLayer") && t).ToArray();

        [Fact]
        public void ConfirmWindowPopsOverDimLayerAndAnswersOnce()
        {
            ROWindowsHelper h = Helper();
            h.confirmWindowPrefab.gameObject.AddComponent<ROLayoutAdjuster>();   // 0.5625 wide against the 0.56 design
            Time.timeScale = 0;   // paused game: the pop plays on unscaled time
            var answers = new List<bool>();
            h.PopConfirmWindow("Restart?", "Progress is lost", true, answers.Add);
            ROConfirmController w = h.GetComponentInChildren<ROConfirmController>();
            Transform dim = DimLayers(h).Single();
            Assert.Equal("Restart? Progress is lost", w.titleText.text + " " + w.contentText.text);
            Assert.True(w.cancelButton.gameObject.activeSelf);
            // The window sorts at 50 and its dim layer one below at 49, centred on the canvas.
            Assert.Equal(50, w.GetComponent<Canvas>().sortingOrder);
            Assert.Equal(49, dim.GetComponent<Canvas>().sortingOrder);
            Assert.Equal(new Vector2(621, 1140), ((RectTransform)dim).anchoredPosition);
            EngineHost.RunSeconds(0.35f);
            // After 0.35 s the pop has finished. The window is scaled by 0.56 / 0.5625 (about
            // 0.9956) from the layout adjuster and is fully opaque, over a dim layer at alpha 0.7.
            Assert.Equal(Vector3.one * (0.56f / 0.5625f), w.transform.localScale);
            Assert.Equal(1f, w.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(0.7f, dim.GetComponent<Image>().color.a, 3);

            // Cancel answers false and the Confirm tap after it is ignored. Within 0.55 s both the
            // window and its dim layer are destroyed.
            w.cancelButton.Click();
            w.confirmButton.Click();
            EngineHost.RunSeconds(0.55f);
            Assert.Equal(new[] { false }, answers);
            Assert.False(w || dim);
        }

        [Fact]
        public void WindowKindsAndLoadingSortAboveEachOther()
        {
            ROWindowsHelper h = Helper();
            var answers = new List<bool>();
            h.PopConfirmWindowNoCoins("No coins", "Buy more?", false, answers.Add);
            h.PopConfirmWindowBuyDone("Done", "Thanks", false, answers.Add);
            h.PopConfirmWindowFever("Fever", "Go!", true, answers.Add);
            ROConfirmController[] w = h.GetComponentsInChildren<ROConfirmController>();
            // Only the Fever call passed true, so only the third window shows a cancel button.
            Assert.Equal(new[] { false, false, true }, w.Select(x => x.cancelButton.gameObject.activeSelf));
            Assert.Equal(Vector3.one, w[2].transform.localScale);   // no animation: shown at once
            w[2].confirmButton.Click();
            // Confirming the Fever window answers true and removes it within 0.35 s.
            EngineHost.RunSeconds(0.35f);
            Assert.False(w[2]);
            Assert.Equal(new[] { true }, answers);

            Transform t = h.PopLoadingWindow("Saving");
            // No-coins sorts at 50 and buy-done at 90, while the loading window sorts at 150 with
            // its spinner one above at 151. Each dim layer sits one below its window.
            Assert.Equal(new[] { 50, 90, 150 }, new[] { w[0].transform, w[1].transform, t }.Select(x => x.GetComponent<Canvas>().sortingOrder));
            Assert.Equal(new[] { 49, 89, 149 }, DimLayers(h).Select(d => d.GetComponent<Canvas>().sortingOrder));
            Assert.Equal("Saving", t.GetComponentInChildren<Text>().text);
            Assert.Equal(151, t.GetComponentInChildren<SpriteRenderer>().sortingOrder);
            Assert.Equal(Vector3.zero, t.localPosition);
            // An empty message leaves the template's "Please wait" label unchanged.
            Assert.Equal("Please wait", h.PopLoadingWindow("").GetComponentInChildren<Text>().text);
        }
    }
}
