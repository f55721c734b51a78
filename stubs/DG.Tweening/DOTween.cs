// Stand-in for DOTween: a small working tween engine (linear easing) run by the stand-in frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void DOSetter<T>(T x);
    public enum Ease { Linear }
    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal bool dead;
        TweenCallback onComplete;
        int loops = 1;
        LoopType loopType;

        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
        /// <summary>
        /// The ease is ignored and every tween stays linear, while DOTween applies the chosen
        /// curve.
        /// </summary>
        public Tween SetEase(Ease ease) { return this; }
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }

        public void Kill(bool complete = false)
        {
            if (dead) return;
            dead = true;
            if (!complete) return;
            apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
            if (onComplete != null) onComplete();
        }

        internal void Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null) { dead = true; return; }
            elapsed += dt;
            if (duration <= 0 || (loops >= 0 && elapsed >= duration * Math.Max(loops, 1))) { Kill(true); return; }
            int n = (int)(elapsed / duration);
            float f = elapsed / duration - n;
            apply(loopType == LoopType.Yoyo && n % 2 == 1 ? 1 - f : f);
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static Tween To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(null, duration, f => setter(startValue + (endValue - startValue) * f));
        }

        internal static Tween Add(object target, float duration, Action<float> apply)
        {
            Tween t = new Tween { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static void Kill(object target)
        {
            foreach (Tween t in tweens) if (ReferenceEquals(t.target, target)) t.dead = true;
        }

        // Tweens added while ticking start on the next Tick.
        internal static void Tick(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.dead) continue;
                try { t.Step(dt); }
                catch (Exception e) { Console.WriteLine("[exception] " + e); }
            }
            tweens.RemoveAll(t => t.dead);
        }

        internal static void Clear() { tweens.Clear(); }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOValue(this Slider target, float endValue, float duration)
        {
            float a = target.value;
            return DOTween.Add(target, duration, f => target.value = a + (endValue - a) * f);
        }

        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 a = target.anchoredPosition;
            return DOTween.Add(target, duration, f => target.anchoredPosition = a + (endValue - a) * f);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 a = target.localScale;
            return DOTween.Add(target, duration, f => target.localScale = a + (endValue - a) * f);
        }

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 a = target.position;
            return DOTween.Add(target, duration, f => target.position = a + (endValue - a) * f);
        }

        public static void DOKill(this Component target) { DOTween.Kill(target); }
    }
}
