// Stand-in for DOTween (DG.Tweening): a plain stand-in. Tweens advance once a frame through the
// engine loop's ticker and interpolate the target's value; nothing else of the library is here.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InOutBack }

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal TweenCallback onComplete;
        /// <summary>
        /// Tweens start Linear here, whereas DOTween's default ease is OutQuad, so a tween without
        /// SetEase moves at an even rate in this stub.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal int loops = 1;

        internal abstract bool TargetGone { get; }
        internal abstract bool Targets(Component target);
        // Advances by dt; returns the time left over once the tween has ended, or -1 while it runs.
        internal abstract float Advance(float dt);
        internal abstract void Finish();

        internal float Eased(float t)
        {
            if (ease == Ease.Linear) return t;
            const float s = 1.70158f * 1.525f;
            t *= 2;
            if (t < 1) return t * t * ((s + 1) * t - s) / 2;
            t -= 2;
            return (t * t * ((s + 1) * t + s) + 2) / 2;
        }
    }

    /// <summary>
    /// One value of one target; its start value is read when it first advances.
    /// </summary>
    public sealed class Tweener : Tween
    {
        private readonly Component target;
        private readonly float duration;
        private readonly Func<Action<float>> startup;
        private Action<float> apply;
        private float elapsed;
        private int loopsDone;

        internal Tweener(Component target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = Math.Max(duration, 0.001f);
            this.startup = startup;
        }

        internal override bool TargetGone => !target;
        internal override bool Targets(Component c) => ReferenceEquals(target, c);

        internal override float Advance(float dt)
        {
            apply ??= startup();
            elapsed += dt;
            while (elapsed >= duration)
            {
                if (loops >= 0 && ++loopsDone >= Math.Max(loops, 1))
                {
                    apply(1f);
                    return elapsed - duration;
                }
                elapsed -= duration;
            }
            apply(Eased(elapsed / duration));
            return -1;
        }

        internal override void Finish()
        {
            apply ??= startup();
            apply(1f);
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// Runs the tweens appended to it one after another.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> items = new List<Tween>();
        private int current;

        public Sequence Append(Tween t)
        {
            DOTween.active.Remove(t);
            items.Add(t);
            return this;
        }

        internal override bool TargetGone => current < items.Count && items[current].TargetGone;
        internal override bool Targets(Component c) => items.Exists(t => t.Targets(c));

        /// <summary>
        /// The sequence's own loops and ease are never read, so SetLoops or SetEase on a Sequence
        /// has no effect here, unlike DOTween, which loops and eases a whole sequence.
        /// </summary>
        internal override float Advance(float dt)
        {
            while (current < items.Count)
            {
                dt = items[current].Advance(dt);
                if (dt < 0) return -1;
                items[current++].onComplete?.Invoke();
            }
            return dt;
        }

        internal override void Finish()
        {
            while (current < items.Count) items[current++].Finish();
            onComplete?.Invoke();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        private static bool ticking;

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            if (!ticking)
            {
                ticking = true;
                EngineLoop.AddTicker(Tick);
            }
            active.Add(t);
            return t;
        }

        private static void Tick()
        {
            foreach (Tween t in active.ToArray())
            {
                if (!active.Contains(t)) continue;
                if (t.TargetGone)
                {
                    active.Remove(t);
                }
                else if (t.Advance(Time.deltaTime) >= 0)
                {
                    active.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
        }

        internal static void Kill(Component target, bool complete)
        {
            foreach (Tween t in active.FindAll(x => x.Targets(target)))
            {
                active.Remove(t);
                if (complete) t.Finish();
            }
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

        /// <summary>
        /// -1 loops forever; 0 plays once, like 1. Each loop restarts from the start value.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        // Rotation is not in the engine stand-in's Transform, so the tweened angles are kept here.
        private static readonly ConditionalWeakTable<Transform, StrongBox<Vector3>> angles = new ConditionalWeakTable<Transform, StrongBox<Vector3>>();

        private static Tweener Run(Component target, float duration, Func<Action<float>> startup)
            => DOTween.Add(new Tweener(target, duration, startup));

        private static float L(float a, float b, float f) => a + (b - a) * f;

        public static void DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) => Run(t, duration, () =>
        {
            Vector3 s = t.localScale;
            return f => t.localScale = new Vector3(L(s.x, end.x, f), L(s.y, end.y, f), L(s.z, end.z, f));
        });

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);

        public static Tweener DOScaleX(this Transform t, float end, float duration) => Run(t, duration, () =>
        {
            float s = t.localScale.x;
            return f => { Vector3 v = t.localScale; v.x = L(s, end, f); t.localScale = v; };
        });

        /// <summary>
        /// Fast: each angle turns the shorter way round.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) => Run(t, duration, () =>
        {
            // The angles live only in this table and never reach the transform, whereas DOTween's
            // DORotate turns the transform's rotation. The start is the last angle tweened here
            // for this transform, zero at first, not its current rotation.
            StrongBox<Vector3> box = angles.GetOrCreateValue(t);
            Vector3 s = box.Value;
            Func<float, float, float> delta = (a, b) => ((b - a) % 360 + 540) % 360 - 180;
            Vector3 d = new Vector3(delta(s.x, end.x), delta(s.y, end.y), delta(s.z, end.z));
            return f => box.Value = new Vector3(s.x + d.x * f, s.y + d.y * f, s.z + d.z * f);
        });

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration, bool snapping = false) => Run(t, duration, () =>
        {
            Vector2 s = t.anchoredPosition;
            return f =>
            {
                Vector2 v = new Vector2(L(s.x, end.x, f), L(s.y, end.y, f));
                t.anchoredPosition = snapping ? new Vector2(MathF.Round(v.x), MathF.Round(v.y)) : v;
            };
        });

        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration) => Run(t, duration, () =>
        {
            float s = t.anchoredPosition.x;
            return f => { Vector2 v = t.anchoredPosition; v.x = L(s, end, f); t.anchoredPosition = v; };
        });

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) => Run(t, duration, () =>
        {
            float s = t.anchoredPosition.y;
            return f => { Vector2 v = t.anchoredPosition; v.y = L(s, end, f); t.anchoredPosition = v; };
        });

        public static Tweener DOFade(this CanvasGroup g, float end, float duration) => Run(g, duration, () =>
        {
            float s = g.alpha;
            return f => g.alpha = L(s, end, f);
        });

        public static Tweener DOFade(this Graphic g, float end, float duration) => Run(g, duration, () =>
        {
            float s = g.color.a;
            return f => { Color c = g.color; c.a = L(s, end, f); g.color = c; };
        });

        public static Tweener DOColor(this Graphic g, Color end, float duration) => Run(g, duration, () =>
        {
            Color s = g.color;
            return f => g.color = new Color(L(s.r, end.r, f), L(s.g, end.g, f), L(s.b, end.b, f), L(s.a, end.a, f));
        });
    }
}
