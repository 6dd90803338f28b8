// Stand-in for DOTween (DG.Tweening): tweens that run on the stand-in engine's frame loop, with the
// shortcuts, eases, loops, delays and callbacks the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T value);
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InExpo, OutExpo, InOutExpo,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public class Tween
    {
        internal object target, id;
        internal bool killed;
        public void Kill(bool complete = false)
        {
            if (complete && !killed) ((Tweener)this).Complete();
            killed = true;
        }
    }

    public class Tweener : Tween
    {
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started;
        internal Func<Tweener, Action<float>> setup;
        Action<float> apply;
        TweenCallback onStart, onComplete;

        public Tweener SetDelay(float d) { delay = d; return this; }
        public Tweener SetEase(Ease e) { ease = e; return this; }
        public Tweener SetLoops(int n, LoopType t = LoopType.Restart) { loops = n; loopType = t; return this; }
        public Tweener SetRelative(bool r = true) { relative = r; return this; }
        public Tweener SetId(object i) { id = i; return this; }
        public Tweener SetTarget(object t) { target = t; return this; }
        public Tweener OnStart(TweenCallback c) { onStart = c; return this; }
        public Tweener OnComplete(TweenCallback c) { onComplete = c; return this; }

        void Begin()
        {
            started = true;
            apply = setup(this);
            onStart?.Invoke();
        }

        internal void Update(float dt)
        {
            if (killed) return;
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started) Begin();
            if (killed) return;
            float t = elapsed - delay;
            bool done = duration <= 0 || loops >= 0 && t >= duration * loops;
            int index = done ? Math.Max(loops, 1) - 1 : (int)(t / duration);
            float local = done ? 1 : (t - index * duration) / duration;
            // Only Yoyo reverses the odd loops. Incremental plays like Restart here, while DOTween
            // shifts start and end by the whole change at each new loop.
            if (loopType == LoopType.Yoyo && index % 2 == 1) local = 1 - local;
            apply(Eases.Evaluate(ease, local));
            if (done) Finish();
        }

        internal void Complete()
        {
            if (killed) return;
            if (!started) Begin();
            int last = Math.Max(loops, 1) - 1;
            apply(Eases.Evaluate(ease, loopType == LoopType.Yoyo && last % 2 == 1 ? 0 : 1));
            Finish();
        }

        void Finish()
        {
            killed = true;
            onComplete?.Invoke();
        }
    }

    public static class DOTween
    {
        static List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(object target, float duration, Func<Tweener, Action<float>> setup)
        {
            var t = new Tweener { target = target, duration = duration, setup = setup };
            tweens.Add(t);
            return t;
        }

        /// <summary>Runs every tween one frame; a tween whose target was destroyed is killed, as DOTween's safe mode does.</summary>
        public static void Tick(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (t.target is UnityEngine.Object o && !o) { t.killed = true; continue; }
                try { t.Update(dt); }
                catch (Exception) { t.killed = true; }
            }
            tweens.RemoveAll(t => t.killed);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
        {
            return Add(null, duration, tw => { float s = getter(), e = tw.relative ? s + end : end; return p => setter(s + (e - s) * p); });
        }
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int end, float duration)
        {
            return Add(null, duration, tw => { int s = getter(), e = tw.relative ? s + end : end; return p => setter((int)Math.Round(s + (e - s) * p)); });
        }
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color end, float duration)
        {
            return Add(null, duration, tw => { var s = getter(); return p => setter(new Color(s.r + (end.r - s.r) * p, s.g + (end.g - s.g) * p, s.b + (end.b - s.b) * p, s.a + (end.a - s.a) * p)); });
        }
        public static Tweener To(DOGetter<Rect> getter, DOSetter<Rect> setter, Rect end, float duration)
        {
            return Add(null, duration, tw =>
            {
                var s = getter();
                return p => setter(new Rect(s.x + (end.x - s.x) * p, s.y + (end.y - s.y) * p, s.width + (end.width - s.width) * p, s.height + (end.height - s.height) * p));
            });
        }
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float end, float duration)
        {
            return Add(null, duration, tw => { var s = getter(); return p => { var c = getter(); c.a = s.a + (end - s.a) * p; setter(c); }; });
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var hit = tweens.Where(t => !t.killed && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId))).ToList();
            foreach (var t in hit) t.Kill(complete);
            return hit.Count;
        }

        /// <summary>
        /// The destroy flag is ignored here. In DOTween, true also tears down its own object and
        /// resets its settings.
        /// </summary>
        public static void Clear(bool destroy = false) { tweens.Clear(); }

        public static bool IsTweening(object targetOrId)
        {
            return tweens.Any(t => !t.killed && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)));
        }

        internal static void Complete(object target)
        {
            foreach (var t in tweens.Where(t => Equals(t.target, target)).ToList()) t.Complete();
        }
    }

    static class Eases
    {
        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }

        internal static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            double pi = Math.PI;
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return (float)(1 - Math.Cos(t * pi / 2));
                case Ease.OutSine: return (float)Math.Sin(t * pi / 2);
                case Ease.InOutSine: return (float)(-(Math.Cos(pi * t) - 1) / 2);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
                case Ease.InExpo: return (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo: return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, -20 * t + 10)) / 2;
                case Ease.InBack: return (s + 1) * t * t * t - s * t * t;
                case Ease.OutBack: { float u = t - 1; return 1 + (s + 1) * u * u * u + s * u * u; }
                case Ease.InOutBack:
                    {
                        float s2 = s * 1.525f;
                        return t < 0.5f ? (float)(Math.Pow(2 * t, 2) * ((s2 + 1) * 2 * t - s2)) / 2
                                        : (float)(Math.Pow(2 * t - 2, 2) * ((s2 + 1) * (t * 2 - 2) + s2) + 2) / 2;
                    }
                case Ease.InElastic: return (float)(-Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * 2 * pi / 3));
                case Ease.OutElastic: return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * 2 * pi / 3) + 1);
                case Ease.InOutElastic:
                    return t < 0.5f ? (float)(-(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * 2 * pi / 4.5)) / 2)
                                    : (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * 2 * pi / 4.5) / 2 + 1);
                case Ease.InBounce: return 1 - Bounce(1 - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Vec(Transform t, float d, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            return DOTween.Add(t, d, tw =>
            {
                var s = get();
                var e = end(s);
                if (tw.relative) e = s + e;
                return p => set(Vector3.LerpUnclamped(s, e, p));
            });
        }

        static Tweener Axis(Transform t, float d, Func<Vector3> get, Action<Vector3> set, int axis, float v, bool snap = false)
        {
            return DOTween.Add(t, d, tw =>
            {
                var s = get();
                float a = axis == 0 ? s.x : axis == 1 ? s.y : s.z;
                float e = tw.relative ? a + v : v;
                return p =>
                {
                    var c = get();
                    float n = a + (e - a) * p;
                    if (snap) n = (float)Math.Round(n);
                    if (axis == 0) c.x = n; else if (axis == 1) c.y = n; else c.z = n;
                    set(c);
                };
            });
        }

        /// <summary>
        /// In this stub, DOMove and DOLocalMove take snapping and ignore it, unlike the single-axis
        /// moves below. DOTween rounds each value to a whole number when snapping is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float d, bool snapping = false) { return Vec(t, d, () => t.position, v => t.position = v, s => end); }
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d, bool snapping = false) { return Vec(t, d, () => t.localPosition, v => t.localPosition = v, s => end); }
        public static Tweener DOScale(this Transform t, Vector3 end, float d) { return Vec(t, d, () => t.localScale, v => t.localScale = v, s => end); }
        public static Tweener DOScale(this Transform t, float end, float d) { return t.DOScale(new Vector3(end, end, end), d); }
        public static Tweener DOMoveX(this Transform t, float v, float d, bool snapping = false) { return Axis(t, d, () => t.position, p => t.position = p, 0, v, snapping); }
        public static Tweener DOMoveY(this Transform t, float v, float d, bool snapping = false) { return Axis(t, d, () => t.position, p => t.position = p, 1, v, snapping); }
        public static Tweener DOLocalMoveX(this Transform t, float v, float d, bool snapping = false) { return Axis(t, d, () => t.localPosition, p => t.localPosition = p, 0, v, snapping); }
        public static Tweener DOLocalMoveY(this Transform t, float v, float d, bool snapping = false) { return Axis(t, d, () => t.localPosition, p => t.localPosition = p, 1, v, snapping); }
        public static Tweener DOLocalMoveZ(this Transform t, float v, float d, bool snapping = false) { return Axis(t, d, () => t.localPosition, p => t.localPosition = p, 2, v, snapping); }

        public static Tweener DORotate(this Transform t, Vector3 end, float d, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Add(t, d, tw =>
            {
                if (mode == RotateMode.LocalAxisAdd)
                {
                    var s0 = t.localRotation;
                    return p => t.localRotation = s0 * Quaternion.Euler(end * p);
                }
                if (mode == RotateMode.FastBeyond360)
                {
                    var se = t.eulerAngles;
                    var ee = tw.relative ? se + end : end;
                    return p => t.eulerAngles = Vector3.LerpUnclamped(se, ee, p);
                }
                // WorldAxisAdd reaches this branch and rotates like Fast, toward end taken as an
                // absolute angle. DOTween instead adds end to the rotation around world axes.
                var s = t.rotation;
                var e = tw.relative ? s * Quaternion.Euler(end) : Quaternion.Euler(end);
                return p => { if (p >= 1) t.eulerAngles = end; else t.rotation = Quaternion.Slerp(s, e, p); };
            });
        }

        static Vector3 Shake(float strength, float k)
        {
            return new Vector3(UnityEngine.Random.Range(-strength, strength), UnityEngine.Random.Range(-strength, strength), UnityEngine.Random.Range(-strength, strength)) * k;
        }

        /// <summary>Shakes end where they began.</summary>
        public static Tweener DOShakeRotation(this Transform t, float d, float strength = 90, int vibrato = 10, float randomness = 90)
        {
            // vibrato and randomness are ignored in this stub, and the ease is forced to Linear.
            // Each frame draws a new random offset that shrinks toward nothing. In DOTween,
            // vibrato sets how many shakes occur and randomness how far their direction varies.
            return DOTween.Add(t, d, tw =>
            {
                var s = t.localEulerAngles;
                return p => t.localEulerAngles = p >= 1 ? s : s + Shake(strength, 1 - p);
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOShakeScale(this Transform t, float d, float strength = 1, int vibrato = 10, float randomness = 90)
        {
            return DOTween.Add(t, d, tw =>
            {
                var s = t.localScale;
                return p => t.localScale = p >= 1 ? s : s + Shake(strength, 1 - p);
            }).SetEase(Ease.Linear);
        }

        /// <summary>Passes through the points from the current position, at an even speed.</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float d, PathType type = PathType.Linear, PathMode mode = PathMode.Full3D, int resolution = 10)
        {
            // type, mode and resolution are ignored, so the path is always straight segments. In
            // DOTween, CatmullRom curves through the points.
            return DOTween.Add(t, d, tw =>
            {
                var pts = new List<Vector3> { t.position };
                pts.AddRange(path);
                var lens = new List<float> { 0 };
                for (int i = 1; i < pts.Count; i++) lens.Add(lens[i - 1] + Vector3.Distance(pts[i - 1], pts[i]));
                float total = lens[lens.Count - 1];
                return p =>
                {
                    float dist = Mathf.Clamp01(p) * total;
                    int i = 1;
                    while (i < pts.Count - 1 && lens[i] < dist) i++;
                    float seg = lens[i] - lens[i - 1];
                    t.position = seg <= 0 ? pts[i] : Vector3.Lerp(pts[i - 1], pts[i], (dist - lens[i - 1]) / seg);
                };
            }).SetEase(Ease.Linear);
        }

        public static void DOComplete(this Transform t) { DOTween.Complete(t); }

        public static Tweener DOColor(this SpriteRenderer r, Color end, float d)
        {
            return DOTween.Add(r, d, tw => { var s = r.color; return p => r.color = new Color(s.r + (end.r - s.r) * p, s.g + (end.g - s.g) * p, s.b + (end.b - s.b) * p, s.a + (end.a - s.a) * p); });
        }
    }
}
