// Stand-in for DOTween: tweens and sequences on the host's frame clock, only the members the game calls. Eases are ignored (linear), timing is kept.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { OutBack, OutSine }
    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        internal const float Eps = 1e-4f; // float drift of summed deltas: 100 x 0.02f must reach 2
        public TweenCallback onComplete;
        internal object target;
        internal float delay, duration, time;
        internal bool started, top, killed;
        internal Action begin;
        internal Action<float> apply;

        internal float Length => delay + duration;

        internal bool Dead => killed || (target is UnityEngine.Object o && o == null);

        // Sets the local clock to t and applies the value; true once finished.
        internal virtual bool AdvanceTo(float t)
        {
            time = t;
            if (time + Eps < delay) return false;
            if (!started) { started = true; begin(); }
            bool done = time + Eps >= Length;
            apply(done ? 1f : (time - delay) / duration);
            return done;
        }

        internal void Complete() => onComplete?.Invoke();
    }

    public class Sequence : Tween
    {
        class Item { public float at; public Tween tween; public TweenCallback cb; public bool done; }
        readonly List<Item> items = new List<Item>();
        float lastStart;

        Sequence Add(float at, Tween t, TweenCallback cb)
        {
            if (t != null) { DOTween.Remove(t); duration = Math.Max(duration, at + t.Length); }
            int i = items.Count;
            while (i > 0 && items[i - 1].at > at) i--;
            items.Insert(i, new Item { at = at, tween = t, cb = cb });
            return this;
        }

        public Sequence Append(Tween t) { lastStart = duration; return Add(duration, t, null); }
        public Sequence Join(Tween t) => Add(lastStart, t, null);
        public Sequence AppendInterval(float seconds) { duration += seconds; return this; }
        public Sequence AppendCallback(TweenCallback cb) => Add(duration, null, cb);

        internal override bool AdvanceTo(float t)
        {
            time = t;
            float local = time - delay;
            for (int i = 0; i < items.Count && !killed; i++)
            {
                Item it = items[i];
                if (it.done || local + Eps < it.at) continue;
                if (it.cb != null) { it.done = true; it.cb(); }
                else if (it.tween.Dead) it.done = true;
                else if (it.tween.AdvanceTo(local - it.at)) { it.done = true; it.tween.Complete(); }
            }
            return !killed && local + Eps >= duration && items.TrueForAll(x => x.done);
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        static T Add<T>(T t) where T : Tween { t.top = true; active.Add(t); return t; }
        internal static void Remove(Tween t) { t.top = false; active.Remove(t); }

        internal static void Step(float deltaTime)
        {
            foreach (Tween t in active.ToArray())
            {
                if (!t.top) continue;
                // Safe mode: a dead target or a failing callback kills the tween with a warning.
                try
                {
                    if (t.Dead) { t.killed = true; Remove(t); }
                    else if (t.AdvanceTo(t.time + deltaTime) && t.top) { Remove(t); t.Complete(); }
                }
                catch (MissingReferenceException e)
                {
                    Debug.Log("DOTween safe mode killed a tween: " + e.Message);
                    t.killed = true;
                    Remove(t);
                }
            }
        }

        internal static void Clear()
        {
            foreach (Tween t in active) { t.killed = true; t.top = false; }
            active.Clear();
        }

        internal static int Kill(object target)
        {
            int n = 0;
            foreach (Tween t in active.ToArray())
                if (ReferenceEquals(t.target, target)) { t.killed = true; Remove(t); n++; }
            return n;
        }

        // A tween on target whose start value get() is read when it starts; set(start, fraction) applies it.
        internal static Tween To<V>(object target, float duration, Func<V> get, Action<V, float> set)
        {
            V s = default(V);
            return Add(new Tween { target = target, duration = duration, begin = () => s = get(), apply = f => set(s, f) });
        }
    }

    public static class ShortcutExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween => t;
        /// <summary>
        /// The flag is ignored in this stub. In DOTween, true makes the tween run on unscaled time,
        /// independent of Time.timeScale.
        /// </summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => t;
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static int DOKill(this Component target) => DOTween.Kill(target);

        public static Tween DOScale(this Transform tr, float endValue, float duration) =>
            tr.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tween DOScale(this Transform tr, Vector3 endValue, float duration) =>
            DOTween.To(tr, duration, () => tr.localScale, (s, f) => tr.localScale = Vector3.LerpUnclamped(s, endValue, f));

        /// <summary>
        /// The mode is ignored and the Euler angles are lerped. In DOTween, FastBeyond360 turns the
        /// full given angle, past 360 degrees.
        /// </summary>
        public static Tween DORotate(this Transform tr, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.To(tr, duration, () => tr.eulerAngles, (s, f) => tr.eulerAngles = Vector3.LerpUnclamped(s, endValue, f));

        // Decaying wobble on x, strength * (1 - f) * sin(f * vibrato * pi), back at the start when f = 1.
        public static Tween DOShakePosition(this Transform tr, float duration, float strength, int vibrato) =>
            DOTween.To(tr, duration, () => tr.position, (s, f) => tr.position =
                new Vector3(f >= 1f ? s.x : s.x + strength * (1f - f) * Mathf.Sin(f * vibrato * Mathf.PI), s.y, s.z));

        public static Tween DOAnchorPosX(this RectTransform rt, float endValue, float duration) =>
            DOTween.To(rt, duration, () => rt.anchoredPosition.x,
                (s, f) => rt.anchoredPosition = new Vector2(Mathf.Lerp(s, endValue, f), rt.anchoredPosition.y));

        public static Tween DOFade(this AudioSource src, float endValue, float duration) =>
            DOTween.To(src, duration, () => src.volume, (s, f) => src.volume = Mathf.Lerp(s, endValue, f));

        public static Tween DOColor(this UnityEngine.UI.Image img, Color endValue, float duration) =>
            DOTween.To(img, duration, () => img.color, (s, f) => img.color = Color.Lerp(s, endValue, f));

        public static Tween DOFade(this TMPro.TMP_Text text, float endValue, float duration) =>
            DOTween.To(text, duration, () => text.color.a, (s, f) =>
                { Color c = text.color; c.a = Mathf.Lerp(s, endValue, f); text.color = c; });
    }
}
