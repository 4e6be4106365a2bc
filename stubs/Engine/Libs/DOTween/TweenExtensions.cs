// Stand-in for DOTween's tween settings and control extensions (DG.Tweening), not available here: chained setters
// (SetEase, SetDelay, SetLoops, SetSpeedBased, On... callbacks, Sequence Append...) and control calls (Kill, Play,
// Pause, Duration, WaitForCompletion); all of them accept a null tween.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only these settings exist here; DOTween also offers SetId, SetAutoKill and OnKill. So each
    /// tween in this stub that is not inside a Sequence is always killed on completion.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started) t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.started) t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.started) { t.loops = loops; t.loopType = loopType; }
            return t;
        }

        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t != null && !t.started) t.speedBased = isSpeedBased;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onPlay = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStepComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && s.active) s.AddTween(s.End, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active) s.AddInterval(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && callback != null) s.AddCallback(s.End, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.DoKill(complete);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.playing)
            {
                t.playing = true;
                if (t.started) t.onPlay?.Invoke();
            }
            return t;
        }

        /// <summary>
        /// No pause callback runs here, while DOTween calls the tween's OnPause callback when it
        /// pauses.
        /// </summary>
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.playing = false;
            return t;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0f;
            if (!includeLoops) return t.duration;
            return t.loops < 0 ? float.PositiveInfinity : t.duration * Math.Max(1, t.loops);
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenCompletionWait(t);
    }
}
