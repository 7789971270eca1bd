// Stands in for DOTween (Demigiant; namespaces DG.Tweening and DG.Tweening.Core, with its UI, Sprite
// and tk2d shortcut modules): tweens that the engine stand-in steps once a frame (DOTween.EngineStep)
// and that really move their value over the duration with the ease, loops, relative end values,
// unscaled-time updates, completion callbacks, WaitForCompletion, and kills by target.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum UpdateType { Normal }

    public abstract class Tween
    {
        internal object target;                 // what DOKill / IsTweening match (null for DOTween.To unless SetTarget)
        internal float duration, elapsed;       // elapsed: time into the current loop
        internal int loops = 1, loopsDone;      // loops -1: endless
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, independentUpdate, started, active = true;
        internal TweenCallback onComplete;
        internal Action startup;                // reads the start value (first step)
        internal Action<float> apply;           // sets the value for an eased progress (0 start, 1 end)

        internal void Step(float dt)
        {
            if (!started) { started = true; startup(); }
            elapsed += dt;
            while (active)
            {
                if (duration > 0 && elapsed < duration) { Apply(elapsed / duration, loopsDone); return; }
                loopsDone++;
                if (duration <= 0 || (loops >= 0 && loopsDone >= loops)) { Complete(); return; }
                elapsed -= duration;
            }
        }

        void Apply(float p, int loop)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            apply(Eased(ease, p));
        }

        internal void Complete()
        {
            if (!started) { started = true; startup(); }
            Apply(1, loops < 0 ? 0 : loops - 1);
            Kill();
            onComplete?.Invoke();
        }

        internal void Kill()
        {
            active = false;
            DOTween.tweens.Remove(this);
        }

        static float Eased(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return -t * (t - 2);   // OutQuad, DOTween's default
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTween.tweens.Add(this);
        }

        // One tween of a value of type T from its value at the first step to end (plus the start when relative).
        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, Func<T> end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            var t = new Tweener(target, duration);
            T from = default, to = default;
            t.startup = () => { from = get(); to = t.relative ? add(from, end()) : end(); };
            t.apply = e => set(lerp(from, to, e));
            return t;
        }

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration)
            => Make(target, get, set, () => end, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);

        internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
            => Make(target, get, set, () => end, duration, (a, b, e) => a + (b - a) * e, (a, b) => a + b);

        // Rotations tween Euler angles, each axis the short way round, like DOTween's RotateMode.Fast.
        internal static Tweener Rotation(object target, Func<Quaternion> get, Action<Quaternion> set, Func<Vector3> endEuler, float duration)
            => Make(target, () => get().eulerAngles, v => set(Quaternion.Euler(v)), endEuler, duration,
                (a, b, e) => new Vector3(a.x + Turn(a.x, b.x) * e, a.y + Turn(a.y, b.y) * e, a.z + Turn(a.z, b.z) * e),
                (a, b) => a + b);

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        internal static Tweener Fade(object target, Func<Color> get, Action<Color> set, float end, float duration)
            => Float(target, () => get().a, a => { Color c = get(); c.a = a; set(c); }, end, duration);
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Tweener.Float(null, () => getter(), x => setter(x), endValue, duration);

        /// <summary>
        /// This stub ignores alsoCheckIfIsPlaying and matches only the tween's target by reference,
        /// unlike DOTween, which also matches ids and, when that flag is true, counts only playing
        /// tweens.
        /// </summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
            => targetOrId != null && tweens.Exists(t => t.active && ReferenceEquals(t.target, targetOrId));

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !ReferenceEquals(t.target, target)) continue;
                n++;
                if (complete) t.Complete(); else t.Kill();
            }
            return n;
        }

        // Called by the engine stand-in once a frame, after coroutines.
        internal static void EngineStep(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.Kill(); continue; }
                t.Step(t.independentUpdate ? unscaledDeltaTime : deltaTime);
            }
        }

        // Called by EngineHost.Reset: kill every tween.
        internal static void EngineReset()
        {
            foreach (Tween t in tweens.ToArray()) t.active = false;
            tweens.Clear();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        /// <summary>
        /// This stub changes the loops even after the tween has started, unlike DOTween, where
        /// SetLoops has no effect on a tween that has already started.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }

        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>
        /// This stub ignores updateType and steps every tween in the one per-frame update, unlike
        /// DOTween, which runs Late, Fixed and Manual tweens in their own update loops.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static YieldInstruction WaitForCompletion(this Tween t) => new CompletionWait(t);

        sealed class CompletionWait : YieldInstruction
        {
            readonly Tween tween;
            public CompletionWait(Tween t) { tween = t; }
            internal override bool KeepWaiting => tween.active;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => Tweener.Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => Tweener.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => Tweener.Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFade(this tk2dSlicedSprite target, float endValue, float duration)
            => Tweener.Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => Tweener.Make(target, () => target.color, c => target.color = c, () => endValue, duration,
                (a, b, e) => new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => Tweener.Vector(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => Tweener.Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
            => Tweener.Float(target, () => target.localPosition.y,
                y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Tweener.Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
            => Tweener.Rotation(target, () => target.rotation, q => target.rotation = q, () => endValue, duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
            => Tweener.Rotation(target, () => target.localRotation, q => target.localRotation = q, () => endValue, duration);

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
            => Tweener.Rotation(target, () => target.rotation, q => target.rotation = q,
                () => Quaternion.LookRotation(towards - target.position).eulerAngles, duration);

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
            => Tweener.Float(target, () => target.orthographicSize, s => target.orthographicSize = s, endValue, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
