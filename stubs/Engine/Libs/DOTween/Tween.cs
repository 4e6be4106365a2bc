// Stand-in for DOTween's tween core (DG.Tweening: Tween, Tweener, Sequence, the enums, DOTween static), not available here:
// tweens advance on UnityEngine.Engine.FrameUpdate by Time.deltaTime, wait their delay, interpolate over their duration,
// set their end value and run their callbacks; loops of -1 run until killed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only the curves the game uses are listed, and there is no Unset member first, so the numbers
    /// behind these names differ from DOTween's, where Unset is 0 and Linear is 1; casts between
    /// Ease and int give other values here.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        OutCubic,
        InBack, OutBack, InOutBack,
        OutElastic,
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>
    /// Only Fast exists in this stub; DOTween's RotateMode also has FastBeyond360, WorldAxisAdd and
    /// LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        public TweenCallback onPlay;
        public TweenCallback onStart;
        public TweenCallback onUpdate;
        public TweenCallback onStepComplete;
        public TweenCallback onComplete;

        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool speedBased;

        internal bool active = true;
        internal bool playing = true;
        internal bool started;
        internal bool completed;
        internal bool nested;
        internal float delayElapsed;
        internal float position;
        internal int completedLoops;
        internal float fedTime;     // time handed to a nested tween by its sequence
        internal bool rewound;

        /// <summary>Captures start values and works out a speed-based duration.</summary>
        internal abstract void Startup();
        /// <summary>Sets the animated value for the given point of the given loop.</summary>
        internal abstract void Apply(float pos, int loopIndex);
        internal virtual void NextLoop() { }

        internal float FullDuration => delay + (loops < 0 ? float.PositiveInfinity : duration * Math.Max(1, loops));

        internal bool TargetDestroyed => target is UnityEngine.Object o && !o;

        internal void Advance(float dt)
        {
            if (!active || completed) return;
            fedTime += dt;
            if (delayElapsed < delay)
            {
                float use = Math.Min(dt, delay - delayElapsed);
                delayElapsed += use;
                dt -= use;
                if (delayElapsed < delay) return;
            }
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
                onPlay?.Invoke();
                if (!active) return;
            }
            position += dt;
            int guard = 0;
            while (active && !completed && position >= duration)
            {
                float overflow = position - duration;
                Apply(duration, completedLoops);
                completedLoops++;
                if (loops >= 0 && completedLoops >= Math.Max(1, loops))
                {
                    completed = true;
                    onUpdate?.Invoke();
                    onStepComplete?.Invoke();
                    onComplete?.Invoke();
                    if (!nested) DoKill(false);
                    return;
                }
                rewound = false;
                onStepComplete?.Invoke();
                if (!active) return;
                NextLoop();
                position = rewound ? 0f : overflow;
                if (duration <= 0f || ++guard > 1000) { position = 0f; break; }
            }
            if (active && !completed)
            {
                Apply(position, completedLoops);
                onUpdate?.Invoke();
            }
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete && !completed)
            {
                if (!started) { started = true; Startup(); }
                int lastLoop = loops < 0 ? completedLoops : Math.Max(1, loops) - 1;
                Apply(duration, lastLoop);
                completed = true;
                onComplete?.Invoke();
            }
            active = false;
            KillChildren();
            TweenManager.Remove(this);
        }

        internal virtual void KillChildren() { }

        /// <summary>Back to the start of the first loop, keeping captured start values (used by a looping sequence).</summary>
        internal virtual void ResetForReplay()
        {
            delayElapsed = 0f;
            position = 0f;
            completedLoops = 0;
            completed = false;
            fedTime = 0f;
        }
    }

    public abstract class Tweener : Tween
    {
        public abstract Tweener ChangeEndValue(object newEndValue, bool snapStartValue = false);
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1f);
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _end;

        internal Sequence() { ease = Ease.Linear; }

        internal void AddTween(float time, Tween t)
        {
            if (t == null) return;
            t.nested = true;
            TweenManager.Remove(t);
            _items.Add(new Item { time = time, tween = t });
            _end = Math.Max(_end, time + (float.IsInfinity(t.FullDuration) ? t.delay + t.duration : t.FullDuration));
            duration = _end;
        }

        internal void AddCallback(float time, TweenCallback cb)
        {
            _items.Add(new Item { time = time, callback = cb });
            duration = _end = Math.Max(_end, time);
        }

        internal void AddInterval(float interval)
        {
            duration = _end = _end + Math.Max(0f, interval);
        }

        internal float End => _end;

        internal override void Startup() { duration = _end; }

        /// <summary>
        /// The sequence's position reaches its items unchanged. DOTween eases a sequence's whole
        /// timeline by its ease and plays Yoyo loops backwards, but this stub ignores the
        /// sequence's ease and loop type, so every loop runs forward in linear time.
        /// </summary>
        internal override void Apply(float pos, int loopIndex)
        {
            for (int i = 0; i < _items.Count && active; i++)
            {
                var item = _items[i];
                if (item.callback != null)
                {
                    if (!item.fired && pos >= item.time)
                    {
                        item.fired = true;
                        item.callback();
                    }
                }
                else if (pos >= item.time && item.tween.active && !item.tween.completed)
                {
                    float local = pos - item.time;
                    float step = local - item.tween.fedTime;
                    if (step > 0f || item.tween.fedTime == 0f)
                        item.tween.Advance(Math.Max(0f, step));
                }
            }
        }

        internal override void NextLoop()
        {
            foreach (var item in _items)
            {
                item.fired = false;
                item.tween?.ResetForReplay();
            }
        }

        internal override void ResetForReplay()
        {
            base.ResetForReplay();
            NextLoop();
        }

        internal override void KillChildren()
        {
            foreach (var item in _items)
                if (item.tween != null && item.tween.active)
                {
                    item.tween.active = false;
                    item.tween.KillChildren();
                }
        }
    }

    /// <summary>A tween of one value of type T, read and written through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly TweenMath<T> _math;
        private readonly Func<T, T, float, T> _evaluate;   // (start, end, easedT) -> value; null = lerp
        private T _start, _end;
        private bool _startSet;
        private readonly float _speedOrDuration;

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, T endValue, float durationOrSpeed,
                              TweenMath<T> math, Func<T, T, float, T> evaluate = null)
        {
            this.target = target;
            _getter = getter;
            _setter = setter;
            _end = endValue;
            _math = math;
            _evaluate = evaluate;
            duration = durationOrSpeed;
            _speedOrDuration = durationOrSpeed;
        }

        internal override void Startup()
        {
            if (!_startSet) { _start = _getter(); _startSet = true; }
            ComputeSpeedDuration();
        }

        private void ComputeSpeedDuration()
        {
            if (!speedBased || _evaluate != null) return;
            float distance = _math.Distance(_start, _end);
            duration = _speedOrDuration > 0f ? distance / _speedOrDuration : 0f;
        }

        internal override void Apply(float pos, int loopIndex)
        {
            if (TargetDestroyed) return;
            float t = duration > 0f ? Math.Clamp(pos / duration, 0f, 1f) : 1f;
            if (loopType == LoopType.Yoyo && (loopIndex & 1) == 1) t = 1f - t;
            float e = EaseMath.Evaluate(ease, t);
            _setter(_evaluate != null ? _evaluate(_start, _end, e) : _math.Lerp(_start, _end, e));
        }

        internal override void NextLoop()
        {
            if (loopType != LoopType.Incremental) return;
            T diff = _math.Sub(_end, _start);
            _start = _end;
            _end = _math.Add(_end, diff);
        }

        public override Tweener ChangeEndValue(object newEndValue, bool snapStartValue = false)
        {
            // As in DOTween, an end value of another type than the tween's is rejected and the tween left as it was.
            if (!(newEndValue is T)) { Debug.LogError("ChangeEndValue: incorrect newEndValue type"); return this; }
            // DOTween logs an error and changes nothing for a tween inside a Sequence, but this
            // stub changes nested tweens too.
            _end = _math.Convert(newEndValue);
            if (snapStartValue) { _start = _getter(); _startSet = true; }
            if (started)
            {
                ComputeSpeedDuration();
                position = 0f;
                rewound = true;
            }
            return this;
        }

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
        {
            // DOTween's ChangeStartValue, like ChangeEndValue here, logs an error and leaves the
            // tween unchanged when the value's type is not the tween's. This stub instead passes
            // any value to the type's converter, which takes a Vector2 on a Vector3 tween, for
            // example, and throws on values it cannot cast.
            _start = _math.Convert(newStartValue);
            _startSet = true;
            if (newDuration > 0f) duration = newDuration;
            if (started) { position = 0f; rewound = true; }
            return this;
        }
    }

    /// <summary>The WaitForCompletion() yield instruction: waits while the tween is alive and not complete.</summary>
    public sealed class TweenCompletionWait : CustomYieldInstruction
    {
        private readonly Tween _tween;
        internal TweenCompletionWait(Tween tween) { _tween = tween; }
        public override bool keepWaiting => _tween != null && _tween.active && !_tween.completed;
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static int _lastFrame;

        internal static T Add<T>(T t) where T : Tween
        {
            // The frame count going back means Engine.Reset() ran: tweens from before it are dropped.
            if (Time.frameCount < _lastFrame)
            {
                foreach (var old in _tweens) old.active = false;
                _tweens.Clear();
            }
            _lastFrame = Time.frameCount;
            _tweens.Add(t);
            Engine.FrameUpdate -= Tick;
            Engine.FrameUpdate += Tick;
            return t;
        }

        internal static void Remove(Tween t) { _tweens.Remove(t); }

        private static void Tick()
        {
            float dt = Time.deltaTime;
            _lastFrame = Time.frameCount;
            foreach (var t in _tweens.ToArray())
            {
                if (!t.active || t.nested || !t.playing) continue;
                if (t.TargetDestroyed) { t.DoKill(false); continue; }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.DoKill(false);
                }
            }
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in _tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) { t.DoKill(complete); n++; }
            return n;
        }

        internal static int ForTarget(object target, Action<Tween> action)
        {
            int n = 0;
            foreach (var t in _tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) { action(t); n++; }
            return n;
        }
    }

    public static class DOTween
    {
        /// <summary>Kept as set; tweens advance by Time.deltaTime.</summary>
        public static bool useSmoothDeltaTime;

        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        /// <summary>
        /// Only tweens whose target is this very object are killed; DOTween's Kill also matches
        /// tweens by the id given to SetId, which this stub lacks.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false) =>
            targetOrId == null ? 0 : TweenManager.KillTarget(targetOrId, complete);
    }
}
