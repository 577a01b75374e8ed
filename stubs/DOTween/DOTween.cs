// Stand-in for DOTween (DG.Tweening): the shortcut tweens the game calls move the real value
// (position, local position, scale, rotation, colour, alpha) from its value when the tween starts to
// its end over its duration in game time, with the eases the game names, Yoyo loops and OnComplete
// once at the end. Tweens advance in UnityHost's frame loop after the coroutines.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Holds only the eases the game names, where DOTween has many more.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        OutSine,
        InOutSine,
        OutQuad,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd,
    }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool snapping;
        internal Func<float[]> getter;
        internal Action<float[]> setter;
        internal float[] start;
        internal float[] end;

        private static readonly List<Tween> running = new List<Tween>();

        static Tween()
        {
            UnityHost.tweenStep = Step;
            UnityHost.onReset = () => running.Clear();
        }

        internal static T Start<T>(T t) where T : Tween
        {
            running.Add(t);
            return t;
        }

        private static void Step(float dt)
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.target == null)
                {
                    running.Remove(t);
                    continue;
                }
                if (t.start == null)
                {
                    t.start = t.getter();
                }
                t.elapsed += dt;
                bool finished = t.loops >= 0 && t.elapsed >= t.duration * t.loops;
                float progress;
                if (finished)
                {
                    progress = t.loopType == LoopType.Yoyo && t.loops % 2 == 0 ? 0f : 1f;
                }
                else
                {
                    int loop = t.duration > 0f ? (int)(t.elapsed / t.duration) : 0;
                    progress = t.duration > 0f ? (t.elapsed - loop * t.duration) / t.duration : 1f;
                    if (t.loopType == LoopType.Yoyo && loop % 2 == 1)
                    {
                        progress = 1f - progress;
                    }
                }
                t.Apply(Eased(t.ease, progress));
                if (finished)
                {
                    running.Remove(t);
                    if (t.onComplete != null)
                    {
                        UnityHost.Guard(() => t.onComplete());
                    }
                }
            }
        }

        private void Apply(float k)
        {
            float[] v = new float[end.Length];
            for (int i = 0; i < v.Length; i++)
            {
                v[i] = start[i] + (end[i] - start[i]) * k;
                if (snapping)
                {
                    v[i] = (float)Math.Round(v[i]);
                }
            }
            setter(v);
        }

        private static float Eased(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Func<float[]> getter, Action<float[]> setter, float[] end)
        {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static float[] V(Vector3 v) { return new[] { v.x, v.y, v.z }; }

        private static Vector3 V(float[] a) { return new Vector3(a[0], a[1], a[2]); }

        private static Tweener Make(UnityEngine.Object target, float duration, bool snapping, Func<float[]> get, Action<float[]> set, float[] end)
        {
            Tweener t = new Tweener(target, duration, get, set, end);
            t.snapping = snapping;
            return Tween.Start(t);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, snapping, () => V(target.position), a => target.position = V(a), V(endValue));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, snapping, () => new[] { target.position.x },
                a => target.position = new Vector3(a[0], target.position.y, target.position.z), new[] { endValue });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, snapping, () => new[] { target.position.y },
                a => target.position = new Vector3(target.position.x, a[0], target.position.z), new[] { endValue });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, snapping, () => new[] { target.localPosition.x },
                a => target.localPosition = new Vector3(a[0], target.localPosition.y, target.localPosition.z), new[] { endValue });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Make(target, duration, snapping, () => new[] { target.localPosition.y },
                a => target.localPosition = new Vector3(target.localPosition.x, a[0], target.localPosition.z), new[] { endValue });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, duration, false, () => V(target.localScale), a => target.localScale = V(a), V(endValue));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// The mode is ignored in this stub: each Euler angle is blended straight from its current
        /// value to the end value. In DOTween, Fast takes the shortest way round, FastBeyond360 can
        /// turn past 360 degrees, and the two Add modes add the end value to the current rotation.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Make(target, duration, false, () => V(target.rotation.euler), a => target.rotation = Quaternion.Euler(V(a)), V(endValue));
        }
    }

    internal static class ColorTween
    {
        internal static float[] C(Color c) { return new[] { c.r, c.g, c.b, c.a }; }

        internal static Color C(float[] a) { return new Color(a[0], a[1], a[2], a[3]); }

        internal static Tweener Make(UnityEngine.Object target, float duration, Func<float[]> get, Action<float[]> set, float[] end)
        {
            return Tween.Start(new Tweener(target, duration, get, set, end));
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return ColorTween.Make(target, duration, () => ColorTween.C(target.color), a => target.color = ColorTween.C(a), ColorTween.C(endValue));
        }

        public static Tweener DOFade(this Outline target, float endValue, float duration)
        {
            return ColorTween.Make(target, duration, () => new[] { target.effectColor.a },
                a => target.effectColor = new Color(target.effectColor.r, target.effectColor.g, target.effectColor.b, a[0]), new[] { endValue });
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ColorTween.Make(target, duration, () => ColorTween.C(target.color), a => target.color = ColorTween.C(a), ColorTween.C(endValue));
        }
    }
}
