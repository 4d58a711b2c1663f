// Stand-in for the DOTween plug-in (no registry serves it): a small working replacement with only the members the project calls.
// Tweens advance in EngineHost.RunFrame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InOutQuad }

    public abstract class Tween
    {
        // Tolerance so that sums of float frame steps reach their duration (3 x 0.1 >= 0.3).
        const float DurationEpsilon = 1e-5f;

        readonly Transform target;
        readonly float duration;
        float elapsed;
        internal Ease ease = Ease.InOutQuad; // DOTween's default is OutQuad; InOutQuad here for simplicity.
        internal TweenCallback onComplete;
        internal bool completed;

        protected Tween(Transform target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        // Sets the target's value at eased progress p (0..1; 1 sets the end value exactly).
        protected abstract void Apply(float p);

        // Returns false when the tween is finished or dropped.
        internal bool Step(float dt)
        {
            if (target == null || target.destroyed || target.gameObject.destroyed)
            {
                return false;
            }
            elapsed += dt;
            if (elapsed + DurationEpsilon < duration)
            {
                Apply(Evaluate(ease, elapsed / duration));
                return true;
            }
            Apply(1f);
            completed = true;
            return false;
        }

        static float Evaluate(Ease ease, float t)
        {
            t = Mathf.Clamp01(t);
            if (ease == Ease.Linear)
            {
                return t;
            }
            return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
        }
    }

    public class Tweener : Tween
    {
        readonly Action<float> apply;

        internal Tweener(Transform target, float duration, Action<float> apply) : base(target, duration)
        {
            this.apply = apply;
        }

        protected override void Apply(float p) => apply(p);

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        // Nothing is pooled here.
        public Tweener SetRecyclable(bool recyclable) => this;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return DOTween.Add(new Tweener(target, duration,
                p => target.position = p >= 1f ? endValue : Vector3.Lerp(start, endValue, p)));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = target.rotation;
            return DOTween.Add(new Tweener(target, duration,
                p => target.rotation = p >= 1f ? endValue : Quaternion.Slerp(start, endValue, p)));
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = target.localRotation;
            return DOTween.Add(new Tweener(target, duration,
                p => target.localRotation = p >= 1f ? endValue : Quaternion.Slerp(start, endValue, p)));
        }
    }

    public static class DOTween
    {
        // Live tweens in creation order.
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(Tweener t)
        {
            tweens.Add(t);
            return t;
        }

        // Advances all live tweens (called by EngineHost.RunFrame); a snapshot, so callbacks may create tweens.
        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.Step(dt))
                {
                    tweens.Remove(t);
                    // Dropped tweens (destroyed target) do not complete.
                    if (t.completed)
                    {
                        t.onComplete?.Invoke();
                    }
                }
            }
        }
    }
}
