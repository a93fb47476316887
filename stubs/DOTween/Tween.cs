// Stand-in for DOTween (DG.Tweening: Tween, Tweener, Sequence, eases), written for this project: tweens run on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce,
        Flash,
        InFlash,
        OutFlash,
        InOutFlash,
        INTERNAL_Zero,
        INTERNAL_Custom
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public enum PathType
    {
        Linear,
        CatmullRom,
        CubicBezier
    }

    /// <summary>
    /// This stub's UpdateType has only Normal, Late and Fixed, unlike DOTween, which also has
    /// Manual for tweens that advance only on explicit update calls.
    /// </summary>
    public enum UpdateType
    {
        Normal,
        Late,
        Fixed
    }

    /// <summary>
    /// This stub has no W flag, unlike DOTween's AxisConstraint, which also defines W = 16 for the
    /// fourth component.
    /// </summary>
    [Flags]
    public enum AxisConstraint
    {
        None = 0,
        X = 2,
        Y = 4,
        Z = 8
    }

    /// <summary>
    /// Time runs from the first update: the delay, then the loops of the duration. Each update
    /// lands on the value for that time (eased), fires the callbacks crossed, and at the end leaves
    /// the target exactly on the end value and runs OnComplete (then kills itself unless auto-kill
    /// is off). A killed tween stops where it is.
    /// </summary>
    public abstract class Tween
    {
        public float timeScale = 1f;
        public object id;
        public object target;
        public TweenCallback onPlay;
        public TweenCallback onPause;
        public TweenCallback onRewind;
        public TweenCallback onUpdate;
        public TweenCallback onStepComplete;
        public TweenCallback onComplete;
        public TweenCallback onKill;
        internal TweenCallback onStart;

        internal float _duration;
        internal float _delay;
        internal int _loops = 1;
        internal LoopType _loopType = LoopType.Restart;
        internal Ease _ease = DOTween.defaultEaseType;
        internal float _overshoot = 1.70158f;
        internal bool _autoKill = DOTween.defaultAutoKill;
        internal bool _isRelative;
        internal bool _independentUpdate;
        internal UpdateType _updateType = UpdateType.Normal;
        internal Sequence _owner;

        internal bool _active = true;
        internal bool _playing = true;
        internal bool _started;
        internal bool _complete;
        internal float _elapsed;
        internal int _completedLoops;

        internal float FullDuration => _loops < 0 ? float.PositiveInfinity : _delay + _duration * _loops;

        /// <summary>Called once, when the delay is over: reads start values from the target.</summary>
        internal virtual void Startup()
        {
        }

        /// <summary>Puts the target on the value for a time within one loop.</summary>
        internal abstract void Apply(float loopTime, int loopIndex, bool forward);

        internal float Eased(float loopTime, int loopIndex)
        {
            float t = _duration > 0f ? Mathf.Clamp01(loopTime / _duration) : 1f;
            if (_loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                t = 1f - t;
            }
            return EaseCurve.Evaluate(_ease, t, _overshoot);
        }

        /// <summary>Moves to a time since play (delay included), firing callbacks only when going forward.</summary>
        internal void Goto(float elapsed)
        {
            if (!_active)
            {
                return;
            }
            bool forward = elapsed >= _elapsed;
            elapsed = Math.Max(0f, Math.Min(elapsed, FullDuration));
            _elapsed = elapsed;
            if (elapsed < _delay)
            {
                if (!forward && _started)
                {
                    Rewind(false);
                    _elapsed = elapsed;
                }
                return;
            }
            if (!_started)
            {
                _started = true;
                Startup();
                Fire(onStart);
                if (!_active)
                {
                    return;
                }
            }
            float inLoops = elapsed - _delay;
            int loop;
            float loopTime;
            if (_duration <= 0f)
            {
                loop = _loops < 0 ? _completedLoops + 1 : _loops;
                loopTime = 0f;
            }
            else
            {
                loop = (int)(inLoops / _duration);
                loopTime = inLoops - loop * _duration;
                if (_loops >= 0 && loop >= _loops)
                {
                    loop = _loops;
                    loopTime = 0f;
                }
            }
            if (!forward)
            {
                _completedLoops = loop;
                _complete = false;
                Apply(loopTime, loop, false);
                return;
            }
            while (_completedLoops < loop)
            {
                Apply(_duration, _completedLoops, true);
                _completedLoops++;
                if (_completedLoops < loop || _loops < 0 || _completedLoops < _loops)
                {
                    Fire(onUpdate);
                    Fire(onStepComplete);
                }
                if (!_active)
                {
                    return;
                }
            }
            if (_loops >= 0 && _completedLoops >= _loops)
            {
                if (!_complete)
                {
                    _complete = true;
                    Fire(onUpdate);
                    Fire(onStepComplete);
                    Fire(onComplete);
                    if (_owner == null)
                    {
                        if (_autoKill)
                        {
                            Kill();
                        }
                        else
                        {
                            _playing = false;
                        }
                    }
                }
                return;
            }
            Apply(loopTime, loop, true);
            Fire(onUpdate);
        }

        internal void Advance(float deltaTime) => Goto(_elapsed + deltaTime);

        internal void Kill()
        {
            if (!_active)
            {
                return;
            }
            _active = false;
            _playing = false;
            Fire(onKill);
        }

        /// <summary>Back to the start values (when started) and the start of the delay or of the first loop.</summary>
        internal void Rewind(bool includeDelay)
        {
            if (_started)
            {
                Apply(0f, 0, false);
            }
            _completedLoops = 0;
            _complete = false;
            _elapsed = includeDelay ? 0f : _delay;
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // DOTween's safe mode: an error in a callback is reported and the tween goes on.
                Debug.LogWarning("DOTween callback error: " + e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>Tweens a value between its start (read at startup) and end through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private readonly Func<T, T, T> _add;
        private readonly Func<T, T> _resolveEnd;
        private readonly T _endInput;
        private T _start;
        private T _end;

        public ValueTweener(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T> resolveEnd = null)
        {
            _getter = getter;
            _setter = setter;
            _endInput = end;
            _duration = duration;
            _lerp = lerp;
            _add = add;
            _resolveEnd = resolveEnd;
        }

        internal override void Startup()
        {
            _start = _getter();
            _end = _resolveEnd != null ? _resolveEnd(_start) : _endInput;
            if (_isRelative && _add != null)
            {
                _end = _add(_start, _end);
            }
        }

        internal override void Apply(float loopTime, int loopIndex, bool forward)
        {
            float e = Eased(loopTime, loopIndex);
            if (_loopType == LoopType.Incremental)
            {
                e += loopIndex;
            }
            _setter(e == 0f ? _start : _lerp(_start, _end, e));
        }
    }

    /// <summary>Shakes a value around its start with random offsets, ending on the start.</summary>
    internal sealed class ShakeTweener : Tweener
    {
        private static readonly System.Random Random = new System.Random();
        private readonly Func<Vector3> _getter;
        private readonly Action<Vector3> _setter;
        private readonly Vector3 _strength;
        private readonly int _points;
        private readonly bool _snapping;
        private readonly bool _fadeOut;
        private Vector3[] _offsets;
        private Vector3 _origin;

        public ShakeTweener(Func<Vector3> getter, Action<Vector3> setter, float duration, Vector3 strength, int vibrato, bool snapping, bool fadeOut)
        {
            _getter = getter;
            _setter = setter;
            _duration = duration;
            _strength = strength;
            _points = Math.Max(1, (int)Math.Round(vibrato * duration));
            _snapping = snapping;
            _fadeOut = fadeOut;
            _ease = Ease.Linear;
        }

        internal override void Startup()
        {
            _origin = _getter();
            _offsets = new Vector3[_points + 1];
            for (int i = 0; i < _points; i++)
            {
                float fade = _fadeOut ? 1f - (float)i / _points : 1f;
                _offsets[i] = new Vector3(Rand() * _strength.x, Rand() * _strength.y, Rand() * _strength.z) * fade;
            }
            _offsets[0] = Vector3.zero;
        }

        private static float Rand() => (float)(Random.NextDouble() * 2.0 - 1.0);

        internal override void Apply(float loopTime, int loopIndex, bool forward)
        {
            float t = Eased(loopTime, loopIndex) * _points;
            int i = Math.Min((int)t, _points);
            Vector3 offset = i >= _points ? Vector3.zero : Vector3.Lerp(_offsets[i], _offsets[i + 1], t - i);
            Vector3 v = _origin + offset;
            if (_snapping)
            {
                v = new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
            }
            _setter(v);
        }
    }

    /// <summary>
    /// Tweens and callbacks placed on a timeline; nested tweens are driven by it, each one starting
    /// when the timeline reaches it. Yoyo loops run the timeline backwards.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float Time;
            public Tween Tween;
            public TweenCallback Callback;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _lastStart;
        private float _position;
        private int _lastLoop;
        private bool _firedZero;

        internal Sequence() => _ease = Ease.Linear;

        private bool Adopt(Tween tween)
        {
            if (tween == null || !tween._active || tween._owner != null || tween == this)
            {
                return false;
            }
            tween._owner = this;
            if (tween._loops < 0)
            {
                tween._loops = 1;
            }
            DOTween.Runner.Remove(tween);
            return true;
        }

        internal Sequence InsertAt(float time, Tween tween)
        {
            if (Adopt(tween))
            {
                _lastStart = time;
                _items.Add(new Item { Time = time, Tween = tween });
                _duration = Math.Max(_duration, time + tween.FullDuration);
            }
            return this;
        }

        internal Sequence Append(Tween tween) => InsertAt(_duration, tween);

        internal Sequence Join(Tween tween) => InsertAt(_lastStart, tween);

        internal Sequence Shift(float by)
        {
            foreach (Item item in _items)
            {
                item.Time += by;
            }
            _duration += by;
            return this;
        }

        internal Sequence Interval(float interval)
        {
            _duration += interval;
            return this;
        }

        internal Sequence Callback(float time, TweenCallback callback)
        {
            _items.Add(new Item { Time = time, Callback = callback });
            _duration = Math.Max(_duration, time);
            return this;
        }

        /// <summary>
        /// The sequence's own ease is never applied here: the timeline position follows loop time
        /// linearly whatever SetEase chose, unlike DOTween, which eases the whole timeline of a
        /// Sequence.
        /// </summary>
        internal override void Apply(float loopTime, int loopIndex, bool forward)
        {
            float target = _loopType == LoopType.Yoyo && loopIndex % 2 == 1 ? _duration - loopTime : loopTime;
            if (forward && loopIndex != _lastLoop && _loopType != LoopType.Yoyo)
            {
                MoveTo(0f, false);
            }
            _lastLoop = loopIndex;
            MoveTo(target, forward && target >= _position);
        }

        private void MoveTo(float time, bool fire)
        {
            float from = _position;
            _position = time;
            if (time >= from)
            {
                foreach (Item item in _items.ToArray())
                {
                    if (item.Callback != null)
                    {
                        if (fire && item.Time <= time && (item.Time > from || (from == 0f && item.Time == 0f && !_firedZero)))
                        {
                            Fire(item.Callback);
                        }
                    }
                    else if (item.Time <= time || item.Tween._started)
                    {
                        item.Tween.Goto(time - item.Time);
                    }
                    if (!_active)
                    {
                        return;
                    }
                }
                _firedZero = _firedZero || (fire && time >= 0f);
            }
            else
            {
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    Item item = _items[i];
                    if (item.Tween != null && item.Tween._started)
                    {
                        item.Tween.Goto(Math.Max(0f, time - item.Time));
                    }
                }
                if (time == 0f)
                {
                    _firedZero = false;
                }
            }
        }
    }

    /// <summary>Ease curves over 0..1 (0 and 1 exact at the ends); the Flash eases run linear.</summary>
    internal static class EaseCurve
    {
        private const float Pi = (float)Math.PI;

        public static float Evaluate(Ease ease, float t, float overshoot)
        {
            if (t <= 0f)
            {
                return ease == Ease.INTERNAL_Zero ? 1f : 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.Unset:
                    return Evaluate(DOTween.defaultEaseType == Ease.Unset ? Ease.OutQuad : DOTween.defaultEaseType, t, overshoot);
                case Ease.InSine:
                    return 1f - Mathf.Cos(t * Pi / 2f);
                case Ease.OutSine:
                    return Mathf.Sin(t * Pi / 2f);
                case Ease.InOutSine:
                    return -(Mathf.Cos(Pi * t) - 1f) / 2f;
                case Ease.InQuad:
                    return In(t, 2);
                case Ease.OutQuad:
                    return Out(t, 2);
                case Ease.InOutQuad:
                    return InOut(t, 2);
                case Ease.InCubic:
                    return In(t, 3);
                case Ease.OutCubic:
                    return Out(t, 3);
                case Ease.InOutCubic:
                    return InOut(t, 3);
                case Ease.InQuart:
                    return In(t, 4);
                case Ease.OutQuart:
                    return Out(t, 4);
                case Ease.InOutQuart:
                    return InOut(t, 4);
                case Ease.InQuint:
                    return In(t, 5);
                case Ease.OutQuint:
                    return Out(t, 5);
                case Ease.InOutQuint:
                    return InOut(t, 5);
                case Ease.InExpo:
                    return Mathf.Pow(2f, 10f * t - 10f);
                case Ease.OutExpo:
                    return 1f - Mathf.Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc:
                    return 1f - Mathf.Sqrt(1f - t * t);
                case Ease.OutCirc:
                    return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
                // The elastic eases in this stub use fixed constants and ignore the overshoot
                // argument, unlike DOTween, where the elastic eases take an amplitude and a period
                // from the ease settings.
                case Ease.InElastic:
                    return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * (2f * Pi / 3f));
                case Ease.OutElastic:
                    return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Pi / 3f)) + 1f;
                case Ease.InOutElastic:
                    float c5 = 2f * Pi / 4.5f;
                    return t < 0.5f
                        ? -(Mathf.Pow(2f, 20f * t - 10f) * Mathf.Sin((20f * t - 11.125f) * c5)) / 2f
                        : Mathf.Pow(2f, -20f * t + 10f) * Mathf.Sin((20f * t - 11.125f) * c5) / 2f + 1f;
                case Ease.InBack:
                    return (overshoot + 1f) * t * t * t - overshoot * t * t;
                case Ease.OutBack:
                    float u = t - 1f;
                    return 1f + (overshoot + 1f) * u * u * u + overshoot * u * u;
                case Ease.InOutBack:
                    float c2 = overshoot * 1.525f;
                    return t < 0.5f
                        ? 4f * t * t * ((c2 + 1f) * 2f * t - c2) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((c2 + 1f) * (2f * t - 2f) + c2) + 2f) / 2f;
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                case Ease.INTERNAL_Zero:
                    return 1f;
                default:
                    return t;
            }
        }

        private static float In(float t, int power) => Mathf.Pow(t, power);

        private static float Out(float t, int power) => 1f - Mathf.Pow(1f - t, power);

        private static float InOut(float t, int power)
            => t < 0.5f ? Mathf.Pow(2f, power - 1) * Mathf.Pow(t, power) : 1f - Mathf.Pow(-2f * t + 2f, power) / 2f;

        private static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
