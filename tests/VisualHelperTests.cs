/*
 * Each test builds a small scene with the New and Add helpers, runs frames through EngineHost so
 * the components' start and update code runs, then checks positions, scales, colors, quality
 * levels and log lines. Screen size and Time settings are shared engine state, so a test that
 * changes them either sets them first or calls EngineHost.Reset before a second scenario. The
 * helpers in this class only build objects; all behaviour under test lives in the components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ProGrids;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The iso board, the visual helpers and the helpers they rest on.
    public class VisualHelperTests : EngineTest
    {
        /// <summary>
        /// Passes when the actual value lies within tol of the expected one; the 1e-3 default
        /// absorbs float rounding from scaling and rotation.
        /// </summary>
        static void Near(float e, float a, float tol = 1e-3f) { Assert.InRange(a, e - tol, e + tol); }
        static void Near(Vector3 e, Vector3 a) { Near(e.x, a.x); Near(e.y, a.y); Near(e.z, a.z); }
        static T Add<T>(string name, params Type[] more) where T : Component
        {
            // T is appended after the extra component types, so those are added first; the object
            // has no parent.
            return New(name, null, more.Append(typeof(T)).ToArray()).GetComponent<T>();
        }

        // orthographic size 5 on the 1080 x 1920 screen: the view is 5.625 wide and 10 high around (0, 0)
        static Camera MainCamera()
        {
            // The tag lets code that looks up the main camera find it, and z = -10 keeps the z = 0
            // plane in front of it.
            var cam = Add<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            return cam;
        }

        static Transform SpritePrefab() { return Add<SpriteRenderer>("Copy").transform; }
        /// <summary>
        /// A 4 by 2 texture with a centered pivot, so copies made from it can be checked by
        /// reference.
        /// </summary>
        static Sprite NewSprite() { return Sprite.Create(new Texture2D(4, 2), new Rect(0, 0, 4, 2), new Vector2(0.5f, 0.5f)); }
        /// <summary>
        /// Children are read in sibling order, so these arrays also show where a moved child ends
        /// up.
        /// </summary>
        static float[] Xs(Transform t) { return t.Cast<Transform>().Select(c => c.localPosition.x).ToArray(); }
        static float[] Ys(Transform t) { return t.Cast<Transform>().Select(c => c.localPosition.y).ToArray(); }

        [Fact]
        public void IsoBoardLaysOutFiveByFiveTiles()
        {
            Transform tile = New("Tile").transform;
            tile.position = new Vector3(50, 50, 0);
            var board = Add<BGameBoard>("Board");
            board.singleBoard = tile;
            board.transform.position = new Vector3(2, 1, 0);
            board.transform.localScale = new Vector3(2, 2, 1);
            EngineHost.Frame();

            Assert.Equal(25, board.transform.childCount);
            // Child i * 5 + j sits at ((i + j) * 0.5, (j - i) * 0.25); for example (0, 4) gives
            // (2, 1) and (4, 0) gives (2, -1), the diamond of an iso board.
            for (int i = 0; i < 5; i++)
                for (int j = 0; j < 5; j++)
                    Near(new Vector3((i + j) * 0.5f, (j - i) * 0.25f, 0), board.transform.GetChild(i * 5 + j).localPosition);
            // World position is the board's (2, 1) plus local (4, 0) times scale 2, which is (10,
            // 1).
            Near(new Vector3(10, 1, 0), board.transform.GetChild(24).position);   // (4, 4): local (4, 0), scaled by 2
            Near(new Vector3(50, 50, 0), tile.position);
        }

        [Fact]
        public void ScrollBgTilesCopiesAndRefillsBehindTheLast()
        {
            var bg = Add<ROInfiniteScrollBg>("Bg", typeof(BoxCollider2D));
            bg.GetComponent<BoxCollider2D>().size = new Vector2(4, 2);
            bg.scrollObjectPrefab = SpritePrefab();
            bg.direction = ROInfiniteScrollBg.Direction.ToLeft;
            bg.transform.localScale = new Vector3(2, 2, 1);   // the collider spans 8 by 4
            var art = New("Art", bg.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            art.sprite = NewSprite();
            art.sortingOrder = 7;
            art.transform.localScale = new Vector3(2, 2, 1);
            EngineHost.Frame();

            // The art child stays at 0 and two copies follow at 4 and 8 local units, that is 8
            // world units apart, one collider width.
            Assert.Equal(new[] { 0f, 4f, 8f }, Xs(bg.transform));
            var copy = bg.transform.GetChild(2).GetComponent<SpriteRenderer>();
            Assert.Same(art.sprite, copy.sprite);
            Assert.Equal(7, copy.sortingOrder);
            Near(new Vector3(2, 2, 1), copy.transform.localScale);

            // scrolled 5 left (10 in the world): the first copy is past the collider's left edge (-4) by more than half a width
            foreach (Transform c in bg.transform) c.localPosition -= new Vector3(5, 0, 0);
            EngineHost.Frames(2);
            // The shifted children were at -5, -1 and 3; the first is moved to 3 + 4 = 7 behind
            // the last, and it reads last in sibling order.
            Assert.Equal(new[] { -1f, 3f, 7f }, Xs(bg.transform));
        }

        [Fact]
        public void ScrollBgUpwardUsesTheCameraView()
        {
            // No direction is set here; the positions below run along y, and the sideways range
            // comes from the camera view.
            MainCamera();
            var bg = Add<ROInfiniteScrollBg>("Bg", typeof(BoxCollider2D));
            bg.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
            bg.scrollObjectPrefab = SpritePrefab();
            bg.spriteToScroll = NewSprite();
            bg.objectNum = 4;
            bg.isRandomInNonInfiniteDirection = true;
            EngineHost.Frame();

            // Four objects are spaced by the 2 unit collider height, starting at 0.
            Assert.Equal(new[] { 0f, 2f, 4f, 6f }, Ys(bg.transform));
            foreach (Transform c in bg.transform)
            {
                Assert.InRange(c.localPosition.x, -1.8125f, 1.8125f);   // one unit inside the 5.625 wide view
                Assert.Same(bg.spriteToScroll, c.GetComponent<SpriteRenderer>().sprite);
            }
            bg.transform.GetChild(0).localPosition = new Vector3(0, -6.5f, 0);   // below the view (-5) by more than 1
            bg.transform.GetChild(1).localPosition = new Vector3(0, -5.5f, 0);   // still within the margin
            EngineHost.Frames(2);
            // Only child 0 passed the margin; it is moved to 6 + 2 = 8 above the last and reads
            // last, while child 1 stays at -5.5.
            Assert.Equal(new[] { -5.5f, 4f, 6f, 8f }, Ys(bg.transform));
        }

        [Fact]
        public void LayoutShrinksOnScreensWiderThanTheDesign()
        {
            Screen.width = 1536; Screen.height = 2048;   // 0.75 wide against the 0.56 design
            // f is about 0.747, the factor every adjusted value below is multiplied by.
            float f = 0.56f / 0.75f;
            var panel = New<ROLayoutAdjuster>("Panel").GetComponent<RectTransform>();
            panel.anchoredPosition = new Vector2(40, 300);
            panel.localScale = new Vector3(2, 2, 1);
            var title = New<ROLayoutAdjuster>("Title");
            title.adjustPos = false;
            title.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 300);
            Transform logo = Add<ROLayoutAdjuster>("Logo").transform;   // not UI: size only
            logo.localPosition = new Vector3(0, 300, 0);
            EngineHost.Frame();

            // All three scale axes are multiplied by f, so z goes from 1 to f.
            Near(new Vector3(2 * f, 2 * f, f), panel.localScale);
            // Only y of the anchored position is scaled; x stays 40.
            Near(new Vector3(40, 300 * f, 0), panel.anchoredPosition3D);
            Near(300, title.GetComponent<RectTransform>().anchoredPosition.y);
            Near(new Vector3(f, f, f), logo.localScale);
            Near(300, logo.localPosition.y);
            // Widening the screen after the first frame changes nothing, as the next check shows.
            Screen.width = 2048;
            EngineHost.Frame();
            Near(2 * f, panel.localScale.x);   // only at start

            EngineHost.Reset();
            // 1080 / 2340 is about 0.46, below the 0.5625 design ratio.
            Screen.width = 1080; Screen.height = 2340;   // narrower than the design: left alone
            var tall = New<ROLayoutAdjuster>("Panel").GetComponent<RectTransform>();
            tall.anchoredPosition = new Vector2(0, 300);
            EngineHost.Frame();
            Near(Vector3.one, tall.localScale);
            Near(300, tall.anchoredPosition.y);
            tall.localScale = new Vector3(2, 2, 1);
            // On a screen narrower than the design, the helper returns the transform's own scale
            // unchanged.
            Near(tall.localScale, ROHelper.GetScaleByScreenRatio(tall));   // its own scale
        }

        [Fact]
        public void QualityRaisedOnlyFromTenEightyWide()
        {
            // The default screen is 1080 wide, so the level is raised to 3 and the change is
            // logged.
            Add<ROImageQualityController>("Quality");
            EngineHost.Frame();
            Assert.Equal(3, QualitySettings.GetQualityLevel());
            Assert.Contains("quality change to level 3,full res", EngineHost.log);

            EngineHost.Reset();
            // At 720 wide the level stays at 0 and nothing is logged.
            Screen.width = 720; Screen.height = 1280;
            Add<ROImageQualityController>("Quality");
            EngineHost.Frame();
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.DoesNotContain("quality change to level 3,full res", EngineHost.log);
        }

        [Fact]
        public void TiltTurnsTheModelAndSlidesTheCamera()
        {
            var tilt = Add<BTiltAround>("Model");
            tilt.speed = 2;
            var cam = Add<FrontGameCamera>("Camera", typeof(Camera), typeof(Colorful.AnalogTV));
            cam.distortRate = 2;
            cam.transform.position = new Vector3(1, 0, -10);
            var tv = cam.GetComponent<Colorful.AnalogTV>();
            EngineHost.acceleration = new Vector3(0.5f, 0, 0);

            EngineHost.Frame(0.1f);   // turns 0.5 * 2 * 0.1 degrees a frame
            Near(0.1f, tilt.transform.eulerAngles.y);
            // The camera moves opposite the tilt: 0.5 in one frame, from 1 to 0.5.
            Near(0.5f, cam.transform.position.x);
            // Distortion follows the camera's distance from its start over 3, times distortRate 2:
            // 0.5 gives 1/3.
            Near(0.5f / 3 * 2, tv.CubicDistortion);

            EngineHost.Frames(9, 0.1f);
            Near(1, tilt.transform.eulerAngles.y);
            // Ten frames would reach -4, but the camera is held 3 from its start; a distance of 3
            // gives distortion 2.
            Near(-2, cam.transform.position.x);       // held at start - 3
            Near(2, tv.CubicDistortion);

            EngineHost.acceleration = new Vector3(-1, 0, 0);
            EngineHost.Frames(2, 0.1f);
            Near(0.6f, tilt.transform.eulerAngles.y);   // back 0.2 a frame
            // With acceleration -1 the camera moves back 1 per frame, from -2 to 0; its distance
            // of 1 from the start gives 2/3.
            Near(0, cam.transform.position.x);
            Near(2f / 3, tv.CubicDistortion);
        }

        [Fact]
        public void GridCopiesTheTemplateUnderItself()
        {
            Transform dot = New("Dot").transform;
            dot.position = new Vector3(1, 2, 5);
            var grid = Add<BAutoGenObjectsGrid>("Grid");
            grid.transform.position = new Vector3(10, 0, 0);
            grid.transform.rotation = Quaternion.Euler(0, 0, 90);
            grid.targetObject = dot;
            grid.count = 3;
            grid.setupAtStart = true;
            grid.scales = new Vector3(0.5f, 0.5f, 0.5f);
            grid.rotates = new Vector3(0, 0, 45);
            EngineHost.Frame();

            // Three separate copies are made, not one object listed three times.
            Assert.Equal(3, grid.items.Distinct().Count());
            foreach (Transform item in grid.items)
            {
                Assert.Same(grid.transform, item.parent);
                // The template's world (1, 2, 5) minus the grid's (10, 0, 0) is (-9, 2, 5);
                // undoing the 90 degree turn gives (2, 9), and z is set to 0.
                Near(new Vector3(2, 9, 0), item.localPosition);   // the template's spot seen from the grid, z reset
                Near(new Vector3(0.5f, 0.5f, 0.5f), item.localScale);
                // World rotation comes out as the rotates value alone, so the grid's own 90
                // degrees is not added on.
                Near(45, item.eulerAngles.z);
            }
            // A later call adds to the existing items rather than replacing them; the template is
            // not a child, hence 5.
            grid.GenerateItems(2);
            Assert.Equal(5, grid.transform.childCount);
            Assert.Equal(5, grid.items.Count);
        }

        [Fact]
        public void BackgroundUiFadesInAfterSixteenSeconds()
        {
            var group = Add<CanvasGroup>("UI");
            group.alpha = 0;
            Add<BOpenBackground>("Background").uiGroup = group;
            // Until 15.9 seconds the group stays fully transparent.
            EngineHost.RunSeconds(15.9f, 0.1f);
            Assert.Equal(0, group.alpha);
            // By 16.5 seconds the fade has started but not ended, and a further second completes
            // it.
            EngineHost.RunSeconds(0.6f, 0.1f);
            Assert.InRange(group.alpha, 0.1f, 0.99f);
            EngineHost.RunSeconds(1f, 0.1f);
            Near(1, group.alpha);
        }

        [Fact]
        public void FocusTintsOnlyTheChosenModel()
        {
            var shared = new Material();
            var model = Add<BSceneModel>("Model");
            for (int i = 0; i < 2; i++)
            {
                var part = New("Part" + i, model.transform, typeof(MeshRenderer));
                part.GetComponent<MeshRenderer>().sharedMaterial = shared;
                model.focusTransforms.Add(part.transform);
            }
            EngineHost.Frame();
            // Reading material gives the chosen part its own instance, so the tint leaves the
            // shared material untouched.
            model.FocusOnObjectIndex(1);

            Assert.Equal(new Color(0.8f, 0.8f, 0.8f), model.focusTransforms[1].GetComponent<MeshRenderer>().material.GetColor("MainColor"));
            Assert.Same(shared, model.focusTransforms[0].GetComponent<MeshRenderer>().sharedMaterial);
            // The shared material keeps its default transparent black, so the other part is not
            // tinted through it.
            Assert.Equal(new Color(0, 0, 0, 0), shared.GetColor("MainColor"));
        }

        /// <summary>
        /// Records the real time at which the wait ended.
        /// </summary>
        static IEnumerator WaitThen(float seconds, List<float> ends)
        {
            yield return CoroutineUtil.WaitForRealSeconds(seconds);
            ends.Add(Time.realtimeSinceStartup);
        }

        [Fact]
        public void WaitForRealSecondsEndsWhileTimeIsStopped()
        {
            var ends = new List<float>();
            // With time scale 0, only real time can end the wait.
            Time.timeScale = 0;
            Add<BSceneModel>("Host").StartCoroutine(WaitThen(0.5f, ends));
            // 0.4 real seconds is not enough; after 0.6 the single end time falls within the wait
            // plus one frame.
            EngineHost.Frames(4, 0.1f);
            Assert.Empty(ends);
            EngineHost.Frames(2, 0.1f);
            Assert.InRange(Assert.Single(ends), 0.49f, 0.61f);
            // Scaled time never advanced while the wait ran.
            Assert.Equal(0, Time.time);
        }

        // the bounds, canvas, path and shuffle helpers that the grab placer, tutorial, arrow and styles rest on
        [Fact]
        public void BoundsCanvasPathAndShuffleHelpers()
        {
            Transform t = New("Box").transform;
            t.position = new Vector3(10, 0, 0);
            t.rotation = Quaternion.Euler(0, 0, 90);
            t.localScale = new Vector3(2, 2, 2);
            var world = new Bounds(new Vector3(10, 4, 0), new Vector3(2, 6, 2));
            // The box center is (0, 4, 0) from the transform; undoing the 90 degree turn gives (4,
            // 0, 0) and the scale of 2 halves it to (2, 0, 0), while the size (2, 6, 2) swaps to
            // (6, 2, 2) and halves to (3, 1, 1).
            Bounds local = t.InverseTransformBounds(world);
            Near(new Vector3(2, 0, 0), local.center);
            Near(new Vector3(3, 1, 1), local.size);
            Near(world.size, t.TransformBounds(local).size);

            Camera cam = MainCamera();
            var canvas = New<Canvas>("Canvas");
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            // The point is halfway from the center to the view's top right corner (2.8125, 5), so
            // on a 1080 by 1920 canvas it lands at (270, 480) from the center.
            Near(new Vector3(270, 480, 0), ROHelper.ConvertWorldPositionToCanvasPosition(cam, canvas, new Vector3(1.40625f, 2.5f, 0)));
            Assert.True(cam.InFrustum(new Vector3(2.8125f, 5, 0)));   // the view's corner counts
            Assert.False(cam.InFrustum(new Vector3(3, 0, 0)));
            Assert.False(cam.InFrustum(new Vector3(0, 0, -11)));       // behind

            // The result lies 1 unit from the second point toward the first: (3, 4) / 5 = (0.6,
            // 0.8).
            Near(new Vector3(0.6f, 0.8f, 0), ROHelper.PointTowardsWithDistance(new Vector3(3, 4, 0), Vector3.zero, 1));
            var list = Enumerable.Range(0, 20).ToList();
            List<int> shuffled = ROHelper.Shuffle(list);
            Assert.Equal(list, shuffled.OrderBy(x => x));
            Assert.Equal(Enumerable.Range(0, 20), list);
            // Matches the transform by reference among the given array.
            Assert.True(PGExtensions.Contains(new[] { t, cam.transform }, cam.transform));
            // Adds the three components, 1 + 2 + 3.
            Near(6, new Vector3(1, 2, 3).Sum());
        }
    }
}
