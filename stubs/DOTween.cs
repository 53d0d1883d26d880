// Stand-in for DOTween (DG.Tweening): a plain replacement so the game's scripts run without the engine.
// Tweens move linearly in scaled time (the ease is only stored), end exactly on the end value, then call
// OnComplete. Engine.Step drives them.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public class Tweener
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly double start;
        readonly Action<float> apply;
        TweenCallback onComplete;
        internal Ease ease = Ease.OutQuad;

        internal Tweener(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.apply = apply;
            start = Engine.now;
            Engine.tweens.Add(this);
        }

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        // One frame of progress; true when the tween is over (finished, failed, or its target destroyed).
        internal bool Tick()
        {
            if (target == null) return true;
            double elapsed = Engine.now - start;
            bool end = elapsed + 1e-6 >= duration;
            try
            {
                apply(end ? 1f : (float)(elapsed / duration));
                if (end) onComplete?.Invoke();
            }
            catch (Exception e) { Engine.Report(e); return true; }
            return end;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            var from = target.color;
            return new Tweener(target, duration, p => target.color = p >= 1 ? endValue : Color.Lerp(from, endValue, p));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.position;
            return new Tweener(target, duration, p => target.position = p >= 1 ? endValue : from + (endValue - from) * p);
        }

        // Random offsets up to `strength` (shrinking when fadeOut), back where it began at the end.
        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10,
            float randomness = 90, bool fadeOut = true)
        {
            var origin = target.transform.position;
            return new Tweener(target, duration, p =>
            {
                float s = strength * (fadeOut ? 1 - p : 1);
                target.transform.position = p >= 1 ? origin : origin + new Vector3(Jitter() * s, Jitter() * s, 0);
            });
        }

        static float Jitter() => (float)(Engine.shake.NextDouble() * 2 - 1);
    }
}
