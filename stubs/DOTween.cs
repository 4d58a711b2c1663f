// Stand-in for the DOTween plug-in (no registry serves it): a small working replacement with only the members the project calls.
// Tweens advance in EngineHost.RunFrame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { InOutQuad }

    public class Tweener
    {
        // Tolerance so that sums of float frame steps reach their duration (3 x 0.1 >= 0.3).
        const float DurationEpsilon = 1e-5f;

        readonly Transform target;
        readonly float duration;
        // Sets the target's value at eased progress p (0..1; 1 sets the end value exactly).
        readonly Action<float> apply;
        float elapsed;
        TweenCallback onComplete;

        internal Tweener(Transform target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
        }

        // InOutQuad, the one ease the project uses, is the only one here.
        public Tweener SetEase(Ease ease) => this;

        // Nothing is pooled here.
        public Tweener SetRecyclable(bool recyclable) => this;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // Returns false when the tween has ended: completed, or dropped with its destroyed target.
        internal bool Step(float dt)
        {
            if (target.gameObject.destroyed)
            {
                return false;
            }
            elapsed += dt;
            if (elapsed + DurationEpsilon < duration)
            {
                float t = elapsed / duration;
                apply(t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f);
                return true;
            }
            apply(1f);
            onComplete?.Invoke();
            return false;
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
        static readonly List<Tweener> tweens = new List<Tweener>();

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
                }
            }
        }
    }
}
