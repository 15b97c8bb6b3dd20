// Stand-in for the DOTween animation library (DG.Tweening): tweens run in the frame loop on game time,
// then call OnComplete; Kill and DOKill stop them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal object target;
        internal TweenCallback onComplete;
        public bool active { get; internal set; } = true;
        internal abstract void Apply(float t);
    }

    public abstract class Tweener : Tween { }

    sealed class Tweener<T> : Tweener
    {
        internal T from, to;
        internal Func<T, T, float, T> lerp;
        internal Action<T> set;
        /// <summary>
        /// Interpolates linearly, whereas DOTween eases a tween by default (Ease.OutQuad), so
        /// values partway through differ from the library's and only the end value matches.
        /// </summary>
        internal override void Apply(float t) => set(lerp(from, to, t));
    }

    public class DOTween
    {
        static List<Tween> running = new List<Tween>();
        static bool hooked;

        internal static Tweener Start<T>(object target, T from, T to, float duration, Func<T, T, float, T> lerp, Action<T> set)
        {
            if (!hooked) { hooked = true; Engine.LateFrame += Update; }
            var t = new Tweener<T> { target = target, from = from, to = to, duration = duration, lerp = lerp, set = set };
            running.Add(t);
            return t;
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Start<Color>(null, getter(), endValue, duration, Color.Lerp, c => setter(c));

        internal static int Kill(object target, bool complete)
        {
            var list = running.Where(t => t.target == target).ToList();
            foreach (var t in list) TweenExtensions.Kill(t, complete);
            return list.Count;
        }

        static void Update()
        {
            foreach (var t in running.ToList())
            {
                if (!t.active) { running.Remove(t); continue; }
                if (t.target is UnityEngine.Object o && !o) { running.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                float f = t.duration > 0 ? Mathf.Clamp01(t.elapsed / t.duration) : 1f;
                t.Apply(f);
                if (f >= 1f)
                {
                    running.Remove(t);
                    t.active = false;
                    t.onComplete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here, unlike DOTween, where true rounds the moved values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Start(target, target.localPosition, endValue, duration, Vector3.Lerp, v => target.localPosition = v);

        public static int DOKill(this Component target, bool complete = false) =>
            DOTween.Kill(target, complete) + (target is Transform ? 0 : DOTween.Kill(target.transform, complete));
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!t.active) return;
            if (complete) { t.Apply(1f); t.onComplete?.Invoke(); }
            t.active = false;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
