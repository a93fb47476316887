// Stand-in for DOTween (DG.Tweening: DOTween, DOVirtual, the settings, control and shortcut extensions), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The hidden object whose frame messages advance the tweens.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update() => DOTween.Runner.Step(false, Time.deltaTime, Time.unscaledDeltaTime);

        private void LateUpdate() => DOTween.Runner.Step(true, Time.deltaTime, Time.unscaledDeltaTime);
    }
}

namespace DG.Tweening
{
    public static class DOTween
    {
        public static float timeScale = 1f;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static bool defaultAutoKill = true;
        public static LoopType defaultLoopType = LoopType.Restart;
        public static bool useSafeMode = true;

        /// <summary>
        /// The live top-level tweens. They are advanced by a component on a DontDestroyOnLoad
        /// object made on first use (again if a test's engine reset destroyed it).
        /// </summary>
        internal static class Runner
        {
            private static readonly List<Tween> _tweens = new List<Tween>();
            private static DOTweenComponent _component;

            public static IEnumerable<Tween> Live => _tweens.Where(t => t._active).ToArray();

            public static void Add(Tween tween)
            {
                _tweens.Add(tween);
                if (_component == null)
                {
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    _component = go.AddComponent<DOTweenComponent>();
                }
            }

            public static void Remove(Tween tween) => _tweens.Remove(tween);

            public static void Step(bool late, float deltaTime, float unscaledDeltaTime)
            {
                foreach (Tween t in _tweens.ToArray())
                {
                    if (!t._active || !t._playing || (t._updateType == UpdateType.Late) != late)
                    {
                        continue;
                    }
                    StepOne(t, (t._independentUpdate ? unscaledDeltaTime : deltaTime) * timeScale * t.timeScale);
                }
                _tweens.RemoveAll(t => !t._active);
            }

            private static void StepOne(Tween t, float dt)
            {
                // Safe mode: a tween whose target object is destroyed, or whose update fails, is
                // dropped without its callbacks.
                if (useSafeMode && t.target is UnityEngine.Object o && o == null)
                {
                    t._active = false;
                    return;
                }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    if (!useSafeMode)
                    {
                        throw;
                    }
                    Debug.LogWarning("DOTween: a tween was killed after an error in its update: " + e.Message);
                    t._active = false;
                }
            }
        }

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            tween._loopType = defaultLoopType;
            Runner.Add(tween);
            return tween;
        }

        internal static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T> resolveEnd = null)
            => Add(new ValueTweener<T>(getter, setter, end, duration, lerp, add, resolveEnd), target);

        internal static float Lerp(float a, float b, float t) => t == 1f ? b : a + (b - a) * t;

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) => t == 1f ? b : a + (b - a) * t;

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => t == 1f ? b : a + (b - a) * t;

        internal static Color Lerp(Color a, Color b, float t) => t == 1f ? b : a + (b - a) * t;

        internal static Quaternion Slerp(Quaternion a, Quaternion b, float t) => t >= 1f ? b : Quaternion.Slerp(a, b, t);

        public static Sequence Sequence() => Add(new Sequence(), null);

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make<float>(null, () => getter(), v => setter(v), endValue, duration, Lerp, (a, b) => a + b);

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Make<Vector2>(null, () => getter(), v => setter(v), endValue, duration, Lerp, (a, b) => a + b);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Make<Vector3>(null, () => getter(), v => setter(v), endValue, duration, Lerp, (a, b) => a + b);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Make<Color>(null, () => getter(), v => setter(v), endValue, duration, Lerp, (a, b) => a + b);

        private static int Each(object targetOrId, Action<Tween> action)
        {
            int count = 0;
            foreach (Tween t in Runner.Live)
            {
                if (targetOrId == null || Equals(t.target, targetOrId) || Equals(t.id, targetOrId))
                {
                    action(t);
                    count++;
                }
            }
            return count;
        }

        public static int Kill(object targetOrId, bool complete = false) => targetOrId == null ? 0 : Each(targetOrId, t => t.Kill(complete));

        public static int KillAll(bool complete = false) => Each(null, t => t.Kill(complete));

        public static int Pause(object targetOrId) => targetOrId == null ? 0 : Each(targetOrId, t => t.Pause());

        public static int Play(object targetOrId) => targetOrId == null ? 0 : Each(targetOrId, t => t.Play());

        public static int TotalPlayingTweens() => Runner.Live.Count(t => t._playing);

    }

    public static class DOVirtual
    {
        /// <summary>Runs the callback after the delay; by default on real time, as Time.timeScale does not touch it.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => DOTween.Sequence().AppendInterval(delay).OnComplete(callback).SetUpdate(UpdateType.Normal, ignoreTimeScale);

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return DOTween.To(() => value, v =>
            {
                value = v;
                onVirtualUpdate(v);
            }, to, duration);
        }

    }

    public static class TweenSettingsExtensions
    {
        private static T With<T>(T t, Action<T> set) where T : Tween
        {
            set(t);
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
            => With(t, x => x._autoKill = autoKillOnCompletion);

        public static T SetId<T>(this T t, object objectId) where T : Tween => With(t, x => x.id = objectId);

        public static T SetTarget<T>(this T t, object target) where T : Tween => With(t, x => x.target = target);

        public static T SetLoops<T>(this T t, int loops) where T : Tween => With(t, x => x._loops = loops < 0 ? -1 : Math.Max(1, loops));

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween => With(t.SetLoops(loops), x => x._loopType = loopType);

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => With(t, x => x._ease = ease);

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween => With(t.SetEase(ease), x => x._overshoot = overshoot);

        /// <summary>
        /// The period argument is ignored here: only the amplitude is stored, in the same field as
        /// the overshoot. DOTween keeps the period as well and uses it for the elastic eases.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
            => With(t.SetEase(ease), x => x._overshoot = amplitude);

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween => With(t, x => x._isRelative = isRelative);

        public static T SetDelay<T>(this T t, float delay) where T : Tween => With(t, x => x._delay = Math.Max(0f, delay));

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => With(t, x => x._independentUpdate = isIndependentUpdate);

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
            => With(t.SetUpdate(isIndependentUpdate), x => x._updateType = updateType);

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween => With(t, x => x.onStart = action);

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween => With(t, x => x.onPlay = action);

        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween => With(t, x => x.onPause = action);

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween => With(t, x => x.onRewind = action);

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween => With(t, x => x.onUpdate = action);

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween => With(t, x => x.onStepComplete = action);

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => With(t, x => x.onComplete = action);

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween => With(t, x => x.onKill = action);

        public static Sequence Append(this Sequence s, Tween t) => s.Append(t);

        public static Sequence Join(this Sequence s, Tween t) => s.Join(t);

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.InsertAt(atPosition, t);

        public static Sequence AppendInterval(this Sequence s, float interval) => s.Interval(interval);

        public static Sequence PrependInterval(this Sequence s, float interval) => s.Shift(interval);

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Callback(s._duration, callback);

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => s.Callback(atPosition, callback);
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) => t != null && t._active;

        public static bool IsComplete(this Tween t) => t != null && t._complete;

        public static bool IsPlaying(this Tween t) => t != null && t._active && t._playing;

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t._active || t._owner != null)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.Kill();
        }

        /// <summary>Jumps to the end (an infinite loop is left as it is) and runs OnComplete.</summary>
        public static void Complete(this Tween t, bool withCallbacks = false)
        {
            // The withCallbacks argument is never read, so completing a Sequence here does not
            // fire its inserted callbacks. In DOTween, setting withCallbacks to true runs the
            // callbacks the jump passes over.
            if (t == null || !t._active || t._owner != null || t._loops < 0)
            {
                return;
            }
            t.Goto(t.FullDuration);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t._active && t._playing)
            {
                t._playing = false;
                Tween.Fire(t.onPause);
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t._active && !t._playing && !t._complete)
            {
                t._playing = true;
                Tween.Fire(t.onPlay);
            }
            return t;
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t._active)
            {
                return;
            }
            t.Rewind(includeDelay);
            t._playing = false;
            Tween.Fire(t.onRewind);
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || !t._active)
            {
                return;
            }
            if (changeDelayTo >= 0f)
            {
                t._delay = changeDelayTo;
            }
            t.Rewind(includeDelay);
            t.Play();
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitUntil(() => t == null || !t._active || t._complete);

    }

    public static class ShortcutExtensions
    {
        private static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;

        private static float Snap(float v, bool snapping) => snapping ? Mathf.Round(v) : v;

        private static Tweener Move(Transform target, Vector3 endValue, float duration, bool snapping, bool local)
        {
            return DOTween.Make<Vector3>(target, () => local ? target.localPosition : target.position, v =>
            {
                if (local)
                {
                    target.localPosition = Snap(v, snapping);
                }
                else
                {
                    target.position = Snap(v, snapping);
                }
            }, endValue, duration, DOTween.Lerp, (a, b) => a + b);
        }

        /// <summary>Tweens one axis of the position; the other axes stay free for other code.</summary>
        private static Tweener MoveAxis(Transform target, int axis, float endValue, float duration, bool snapping, bool local)
        {
            return DOTween.Make<float>(target, () => (local ? target.localPosition : target.position)[axis], x =>
            {
                Vector3 p = local ? target.localPosition : target.position;
                p[axis] = Snap(x, snapping);
                if (local)
                {
                    target.localPosition = p;
                }
                else
                {
                    target.position = p;
                }
            }, endValue, duration, DOTween.Lerp, (a, b) => a + b);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Move(target, endValue, duration, snapping, false);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => MoveAxis(target, 0, endValue, duration, snapping, false);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => MoveAxis(target, 1, endValue, duration, snapping, false);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Move(target, endValue, duration, snapping, true);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.Make<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, DOTween.Lerp, (a, b) => a + b);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Fast: the shortest turn to the end rotation; the other modes turn the Euler angles (the Add modes by the given angles).</summary>
        private static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            if (mode == RotateMode.Fast)
            {
                return DOTween.Make<Quaternion>(target, () => local ? target.localRotation : target.rotation, q =>
                {
                    if (local)
                    {
                        target.localRotation = q;
                    }
                    else
                    {
                        target.rotation = q;
                    }
                }, Quaternion.Euler(endValue), duration, DOTween.Slerp, (a, b) => a * b);
            }
            Tweener t = DOTween.Make<Vector3>(target, () => local ? target.localEulerAngles : target.eulerAngles, v =>
            {
                if (local)
                {
                    target.localEulerAngles = v;
                }
                else
                {
                    target.eulerAngles = v;
                }
            }, endValue, duration, DOTween.Lerp, (a, b) => a + b);
            // Both Add modes become the same relative Euler-angle addition here, so they do not
            // turn around world axes and local axes separately as they do in DOTween.
            // FastBeyond360 tweens the Euler angles to the absolute end value.
            return mode == RotateMode.FastBeyond360 ? t : t.SetRelative();
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, endValue, duration, mode, false);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, endValue, duration, mode, true);

        /// <summary>Turns to face the point (as seen from where the transform is when the tween starts); a constraint keeps the turn to that axis.</summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            return DOTween.Make<Quaternion>(target, () => target.rotation, q => target.rotation = q, Quaternion.identity, duration, DOTween.Slerp, null, start =>
            {
                Vector3 dir = towards - target.position;
                if (dir.sqrMagnitude <= 0f)
                {
                    return start;
                }
                Quaternion look = Quaternion.LookRotation(dir, up ?? Vector3.up);
                if (axisConstraint == AxisConstraint.None)
                {
                    return look;
                }
                Vector3 from = start.eulerAngles;
                Vector3 to = look.eulerAngles;
                return Quaternion.Euler(
                    axisConstraint == AxisConstraint.X ? to.x : from.x,
                    axisConstraint == AxisConstraint.Y ? to.y : from.y,
                    axisConstraint == AxisConstraint.Z ? to.z : from.z);
            });
        }

        /// <summary>
        /// The randomness argument is passed along to the Vector3 overload, but that overload never
        /// hands it to ShakeTweener. The shake here therefore ignores randomness, whereas in
        /// DOTween it sets how far each shake's direction may vary.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);

        /// <summary>Shakes the local position around where it is, returning there at the end.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => DOTween.Add(new ShakeTweener(() => target.localPosition, v => target.localPosition = v, duration, strength, vibrato, snapping, fadeOut), target);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DOPause(this Component target) => DOTween.Pause(target);

        public static int DOPlay(this Component target) => DOTween.Play(target);

    }

    public static class DOTweenModuleUI
    {
        private static Vector2 Snap(Vector2 v, bool snapping) => snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v;

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.Make<float>(target, () => target.alpha, a => target.alpha = a, endValue, duration, DOTween.Lerp, (a, b) => a + b);

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Make<float>(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, DOTween.Lerp, (a, b) => a + b);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => DOTween.Make<Color>(target, () => target.color, c => target.color = c, endValue, duration, DOTween.Lerp, (a, b) => a + b);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => DOTween.Make<float>(target, () => target.fillAmount, f => target.fillAmount = f, Mathf.Clamp01(endValue), duration, DOTween.Lerp, (a, b) => a + b);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => DOTween.Make<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), endValue, duration, DOTween.Lerp, (a, b) => a + b);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => DOTween.Make<Vector2>(target, () => target.sizeDelta, v => target.sizeDelta = Snap(v, snapping), endValue, duration, DOTween.Lerp, (a, b) => a + b);
    }
}
