// Stand-in for DOTween (DG.Tweening): the tweens the scripts start move their value over the
// duration on the frame loop, after their delay, and call OnComplete when they end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object m_target;
        internal float m_delay, m_duration, m_elapsed;
        internal Func<Action<float>> m_begin;
        internal Action<float> m_apply;
        internal TweenCallback m_onComplete;
    }

    public sealed class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Start(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            Tweener t = new Tweener { m_target = target, m_duration = duration, m_begin = begin };
            TweenRunner.s_tweens.Add(t);
            return t;
        }

        static Tweener Move(Transform target, float duration, Func<Vector3, Vector3> to)
        {
            return Start(target, duration, () =>
            {
                Vector3 from = target.localPosition, end = to(from);
                return k => target.localPosition = Vector3.Lerp(from, end, k);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) { return target.DOScale(Vector3.one * endValue, duration); }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Start(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return k => target.localScale = Vector3.Lerp(from, endValue, k);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) { return Move(target, duration, v => endValue); }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) { return Move(target, duration, v => new Vector3(endValue, v.y, v.z)); }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) { return Move(target, duration, v => new Vector3(v.x, endValue, v.z)); }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Start(target, duration, () =>
            {
                float from = target.alpha;
                return k => target.alpha = from + (endValue - from) * k;
            });
        }
    }

    internal static class TweenRunner
    {
        internal static List<Tween> s_tweens = new List<Tween>();

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                if (!t.m_target)
                {
                    s_tweens.Remove(t);
                    continue;
                }
                t.m_elapsed += deltaTime;
                if (t.m_elapsed < t.m_delay) continue;
                if (t.m_apply == null) t.m_apply = t.m_begin();
                // k grows linearly with the time past the delay and is applied as it is, so every
                // tween here moves at an even rate; DOTween eases tweens by default, with OutQuad
                // unless its default ease is changed.
                float k = t.m_duration <= 0 ? 1f : Math.Min(1f, (t.m_elapsed - t.m_delay) / t.m_duration);
                UnityEngine.Messages.Guard(() => t.m_apply(k));
                if (k < 1f) continue;
                s_tweens.Remove(t);
                if (t.m_onComplete != null) UnityEngine.Messages.Guard(() => t.m_onComplete());
            }
        }

        internal static void Clear() { s_tweens = new List<Tween>(); }
    }
}
