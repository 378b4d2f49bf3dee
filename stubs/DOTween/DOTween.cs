// Replacement for DOTween (DG.Tweening): the tweens, sequences and settings that src/ uses, run over the
// engine's simulated time (one update per frame, after the scripts' Update).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear = 1, OutQuad = 6, InBack = 26, OutBack = 27 }
    public enum RotateMode { Fast = 0 }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed, delayElapsed;
        internal int loops = 1, completedLoops;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onStart;
        internal bool started, killed, playing = true, nested;

        internal float Total => duration * Math.Max(1, loops);

        /// <summary>Advances by dt; returns true once every loop has run.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (!playing) return false;
            if (!nested && delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return false;
                dt = delayElapsed - delay;
            }
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
                if (killed) return true;
            }
            elapsed += dt;
            while (elapsed >= duration - 1e-4f)
            {
                Apply(1);
                if (killed) return true;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops) { Complete(); return true; }
                if (duration <= 0) return false;
                elapsed -= duration;
                Restart();
            }
            Apply(elapsed / duration);
            return false;
        }

        internal void Complete()
        {
            if (killed) return;
            killed = true;
            onComplete?.Invoke();
        }

        /// <summary>Jumps to the end: the end values and OnComplete.</summary>
        internal void Finish()
        {
            if (killed) return;
            if (!started) { started = true; Startup(); }
            Apply(1);
            Complete();
        }

        internal abstract void Startup();
        internal abstract void Apply(float t);
        internal virtual void Restart() { }
        internal bool TargetGone => target is UnityEngine.Object o && o == null;
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        internal Action<float> setter;
        internal Tweener(object target, float duration, Action startup) { this.target = target; this.duration = duration; this.startup = startup; }
        internal override void Startup() => startup?.Invoke();
        internal override void Apply(float t) => setter?.Invoke(Easing.Evaluate(ease, Mathf.Clamp01(t)));
    }

    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        internal TweenerCore(object target, float duration, Action startup) : base(target, duration, startup) { }
    }

    /// <summary>Tweens and callbacks placed on one timeline.</summary>
    public sealed class Sequence : Tween
    {
        class Item { public float at, local; public Tween tween; public TweenCallback callback; }
        readonly List<Item> items = new List<Item>();
        internal float lastEnd;
        float played = -1;

        internal Sequence() { ease = Ease.Linear; }

        internal void Add(float at, Tween t, TweenCallback cb)
        {
            if (t != null)
            {
                DOTween.Detach(t);
                t.nested = true;
                at += t.delay;
                duration = Math.Max(duration, at + t.Total);
            }
            items.Add(new Item { at = at, tween = t, callback = cb });
            duration = Math.Max(duration, at);
        }

        internal override void Startup() { }
        internal override void Restart()
        {
            played = -1;
            foreach (var i in items)
                if (i.tween != null) { i.local = 0; i.tween.killed = i.tween.started = false; i.tween.elapsed = 0; i.tween.completedLoops = 0; }
        }
        internal override void Apply(float t)
        {
            float now = t * duration;
            foreach (var i in items.OrderBy(x => x.at).ToList())
            {
                if (killed) return;
                if (i.callback != null) { if (i.at > played && i.at <= now) i.callback(); continue; }
                if (i.tween == null || now < i.at) continue;
                float localNow = Math.Min(now - i.at, i.tween.Total);
                float dt = localNow - i.local;
                if (dt > 0 || !i.tween.started) { i.local = localNow; i.tween.Advance(Math.Max(0, dt) + (localNow >= i.tween.Total ? 1e-3f : 0)); }
            }
            played = now;
        }
    }

    static class Easing
    {
        internal static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: { float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                default: return t * (2 - t);
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        static bool hooked;

        public static Sequence Sequence() => Track(new Sequence());

        internal static T Track<T>(T t) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                Host.AfterUpdate += Update;
                Host.OnReset += () => running.Clear();
            }
            running.Add(t);
            return t;
        }

        internal static void Detach(Tween t) => running.Remove(t);

        static void Update()
        {
            foreach (var t in running.ToArray())
            {
                if (t.killed || t.TargetGone) { t.killed = true; running.Remove(t); continue; }
                bool done;
                try { done = t.Advance(Time.deltaTime); }
                catch (Exception e) { done = t.killed = true; Host.Report(e); }
                if (done) running.Remove(t);
            }
        }

        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (var t in running.Where(t => Equals(t.target, target) && !t.killed).ToArray())
            {
                n++;
                if (complete) t.Finish(); else t.killed = true;
                running.Remove(t);
            }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }

        public static Sequence Append(this Sequence s, Tween t) { float at = s.lastEnd; s.Add(at, t, null); s.lastEnd = at + t.delay + t.Total; return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t, null); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.lastEnd, null, callback); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.lastEnd += interval; s.Add(s.lastEnd, null, null); return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete) t.Finish(); else t.killed = true;
            DOTween.Detach(t);
        }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }
    }

    public static class ShortcutExtensions
    {
        static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> Vec(object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            Vector3 from = default, to = default;
            var t = new TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions>(target, duration, () => { from = get(); to = end(from); });
            t.setter = k => set(from + (to - from) * k);
            return DOTween.Track(t);
        }

        /// <summary>
        /// The snapping argument is ignored here and by every other shortcut in this stub, so
        /// values are never rounded, unlike DOTween, where snapping set to true rounds the tweened
        /// values to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Vec(target, duration, () => target.position, v => target.position = v, _ => endValue);
        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Vec(target, duration, () => target.position, v => target.position = v, f => new Vector3(endValue, f.y, f.z));
        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Vec(target, duration, () => target.position, v => target.position = v, f => new Vector3(f.x, endValue, f.z));
        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Vec(target, duration, () => target.localPosition, v => target.localPosition = v, f => new Vector3(endValue, f.y, f.z));
        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vec(target, duration, () => target.localScale, v => target.localScale = v, _ => endValue);
        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> DOScale(this Transform target, float endValue, float duration) =>
            Vec(target, duration, () => target.localScale, v => target.localScale = v, _ => new Vector3(endValue, endValue, endValue));

        /// <summary>Moves by an offset, adding only this tween's change each frame so other moves still count.</summary>
        static Tweener Blendable(Transform target, Vector3 by, float duration, Func<Vector3> get, Action<Vector3> set)
        {
            Vector3 done = Vector3.zero;
            var t = new Tweener(target, duration, () => done = Vector3.zero);
            t.setter = k => { Vector3 want = by * k; set(get() + want - done); done = want; };
            return DOTween.Track(t);
        }
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false) =>
            Blendable(target, byValue, duration, () => target.position, v => target.position = v);
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false) =>
            Blendable(target, byValue, duration, () => target.localPosition, v => target.localPosition = v);

        public static TweenerCore<Quaternion, Vector3, Plugins.Options.QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = default, to = default;
            var t = new TweenerCore<Quaternion, Vector3, Plugins.Options.QuaternionOptions>(target, duration, () =>
            {
                from = target.rotation; to = Quaternion.Euler(endValue);
            });
            t.setter = k => target.rotation = Quaternion.Slerp(from, to, k);
            return DOTween.Track(t);
        }

        public static TweenerCore<Quaternion, Quaternion, Plugins.Options.NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion from = default;
            var t = new TweenerCore<Quaternion, Quaternion, Plugins.Options.NoOptions>(target, duration, () => from = target.rotation);
            t.setter = k => target.rotation = Quaternion.Slerp(from, endValue, k);
            return DOTween.Track(t);
        }

        /// <summary>Jumps to endValue: numJumps arcs of jumpPower height over the duration.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 from = default;
            var t = new Tweener(target, duration, () => from = target.position) { ease = Ease.Linear };
            t.setter = k =>
            {
                double phase = k * numJumps;
                float height = jumpPower * (float)(4 * (phase % 1) * (1 - phase % 1));
                target.position = from + (endValue - from) * k + new Vector3(0, k >= 1 ? 0 : height, 0);
            };
            DOTween.Track(t);
            Sequence s = DOTween.Sequence().SetTarget(target);
            s.Append(t);
            return s;
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        internal static TweenerCore<Color, Color, Plugins.Options.ColorOptions> Col(object target, float duration, Func<Color> get, Action<Color> set, Func<Color, Color> end)
        {
            Color from = default, to = default;
            var t = new TweenerCore<Color, Color, Plugins.Options.ColorOptions>(target, duration, () => { from = get(); to = end(from); });
            t.setter = k => set(Color.Lerp(from, to, k));
            return DOTween.Track(t);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, Plugins.Options.ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            ShortcutExtensions.Col(target, duration, () => target.color, c => target.color = c, _ => endValue);
        public static TweenerCore<Color, Color, Plugins.Options.ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration) =>
            ShortcutExtensions.Col(target, duration, () => target.color, c => target.color = c, f => new Color(f.r, f.g, f.b, endValue));
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<Vector2, Vector2, Plugins.Options.VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            Vector2 from = default;
            var t = new TweenerCore<Vector2, Vector2, Plugins.Options.VectorOptions>(target, duration, () => from = target.anchoredPosition);
            t.setter = k => target.anchoredPosition = new Vector2(from.x + (endValue - from.x) * k, from.y);
            return DOTween.Track(t);
        }
        public static TweenerCore<float, float, Plugins.Options.FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            float from = 0;
            var t = new TweenerCore<float, float, Plugins.Options.FloatOptions>(target, duration, () => from = target.fillAmount);
            t.setter = k => target.fillAmount = from + (endValue - from) * k;
            return DOTween.Track(t);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
    public struct QuaternionOptions { }
    public struct NoOptions { }
    public struct ColorOptions { }
    public struct FloatOptions { }
}
