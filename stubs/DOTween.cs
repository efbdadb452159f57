// Stand-in for DG.Tweening (DOTween): tweens that move a value each frame with their ease, on scaled
// time. Not DOTween; only the members that are called. A tween whose setter throws (its target is
// gone) is dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutSine, OutCubic }

    public class Tweener
    {
        internal Action<float> apply;
        internal float duration, elapsed;
        /// <summary>
        /// A new tween eases linearly until SetEase is called, whereas DOTween's default ease is
        /// OutQuad.
        /// </summary>
        internal Ease ease = Ease.Linear;
        public Tweener SetEase(Ease value) { ease = value; return this; }

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                default: return t;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        public delegate T Getter<T>();
        public delegate void Setter<T>(T value);

        static Tweener Start<T>(Getter<T> getter, Setter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = getter();
            var tween = new Tweener { duration = duration };
            tween.apply = k => setter(lerp(start, end, k));
            tweens.Add(tween);
            return tween;
        }

        public static Tweener To(Getter<Color> getter, Setter<Color> setter, Color end, float duration)
        {
            return Start(getter, setter, end, duration, (a, b, k) => new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k));
        }

        public static Tweener To(Getter<Vector3> getter, Setter<Vector3> setter, Vector3 end, float duration)
        {
            return Start(getter, setter, end, duration, (a, b, k) => a + (b - a) * k);
        }

        internal static void Tick(float deltaTime)
        {
            foreach (var t in tweens.ToList())
            {
                t.elapsed += deltaTime;
                float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                try { t.apply(t.Eased(k)); }
                catch (Exception) { tweens.Remove(t); continue; }
                if (k >= 1) tweens.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored here, while DOTween rounds the moved value to whole
        /// numbers when it is true.
        /// </summary>
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position, v => target.position = new Vector3(v.x, target.position.y, target.position.z),
                new Vector3(endValue, 0, 0), duration);
        }
    }
}
