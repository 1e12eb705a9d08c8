// Stand-in for DOTween (DG.Tweening): tweens on transforms, texts and sprites, advanced once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public enum Ease { Linear, InOutQuad, OutElastic, Flash }

    public static class DOTween {
        public static bool defaultTimeScaleIndependent;
        static readonly List<Tweener> tweens = new List<Tweener>();

        static DOTween() {
            EngineHost.FrameEnded += Update;
        }

        internal static Tweener Add(Tweener t) {
            tweens.Add(t);
            return t;
        }

        static void Update() {
            foreach (Tweener t in tweens.ToArray()) if (!t.Step()) tweens.Remove(t);
        }

        public static void CompleteAll() {
            foreach (Tweener t in tweens.ToArray()) if (t.target != null) t.Set(1);
            tweens.Clear();
        }
    }

    // Eases are all linear here.
    public class Tweener {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal bool unscaled = DOTween.defaultTimeScaleIndependent;
        internal Action begin, from;
        internal Action<float> apply;

        public Tweener SetEase(Ease ease) { return this; }
        public Tweener SetEase(Ease ease, float overshoot) { return this; }
        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tweener From() { from(); begin = null; return this; }

        internal void Set(float p) {
            if (begin != null) { begin(); begin = null; }
            apply(p);
        }

        // False once finished or its target is gone.
        internal bool Step() {
            if (target == null) return false;
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < delay) return true;
            float p = duration > 0 ? Math.Min(1f, (elapsed - delay) / duration) : 1f;
            Set(p);
            return p < 1f;
        }
    }

    public static class ShortcutExtensions {
        static Tweener Add<T>(UnityEngine.Object target, float duration, T end, Func<T> get, Action<T> set, Func<T, T, float, T> lerp, bool exactEnd = true) {
            T start = default(T);
            Tweener t = new Tweener { target = target, duration = duration };
            t.begin = () => start = get();
            t.from = () => { start = end; end = get(); set(start); };
            t.apply = p => set(p >= 1f && exactEnd ? end : lerp(start, end, p));
            return DOTween.Add(t);
        }

        // Types the end text in over the start text; an empty end erases it.
        static string TypeText(string s, string e, float p) {
            s = s ?? ""; e = e ?? "";
            int n = (int)Math.Round(p * Math.Max(s.Length, e.Length));
            return e.Substring(0, Math.Min(n, e.Length)) + (n < s.Length ? s.Substring(n) : "");
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration) {
            return Add(t, duration, Vector3.one * endValue, () => t.localScale, v => t.localScale = v, Vector3.Lerp);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) {
            return Add(t, duration, endValue, () => t.position, v => t.position = v, Vector3.Lerp);
        }

        // Shakes about the start scale, dying out, and ends on it.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity) {
            return Add(t, duration, punch, () => t.localScale, v => t.localScale = v,
                (s, e, p) => s + e * (Mathf.Sin(p * Mathf.PI * Math.Max(1, vibrato)) * (1f - p)), false);
        }

        public static Tweener DOColor(this Text t, Color endValue, float duration) {
            return Add(t, duration, endValue, () => t.color, v => t.color = v, Color.Lerp);
        }

        public static Tweener DOText(this Text t, string endValue, float duration) {
            return Add(t, duration, endValue, () => t.text, v => t.text = v, TypeText);
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) {
            return Add(r, duration, endValue, () => r.color.a, v => { Color c = r.color; c.a = v; r.color = c; }, Mathf.Lerp);
        }
    }
}
