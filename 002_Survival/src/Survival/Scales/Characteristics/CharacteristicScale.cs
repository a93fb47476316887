/*
 * A bounded integer characteristic that effect changes move, and that tracks which named interval
 * its value is in. The Interval base holds the uid as Name and the common range as Min and Max.
 * Every write to Value looks up the matching interval again. When that interval differs from the
 * last one, it reports "Name.State.on" for the new interval and "Name.State.off" for the old one.
 * The "Time" characteristic loops: its values wrap, and its intervals may cross the end of the
 * range.
 */
using System;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using UnityEngine;

namespace Survival.Scales.Characteristics
{
    [Serializable]
    public class CharacteristicScale : Interval, ICharacteristic
    {
        private int _value;
        private bool _loop;
        private readonly Interval[] _states;
        private Action<string> _onChangeState;

        public int Value
        {
            get => _value;
            private set
            {
                _value = value;
                RefreshCurrentState();
            }
        }

        public Interval CurrentState { get; private set; }

        public CharacteristicScale(CharacteristicData data, Action<string> onChangeState) : base(data.Uid, data.CommonRange.Min, data.CommonRange.Max)
        {
            _loop = data.Uid == "Time";
            // The callback is set before Value is assigned below, because that assignment already
            // reports the starting interval's ".on".
            _onChangeState = onChangeState;

            var states = data.Intervals;
            if (states == null)
            {
                return;
            }

            var count = states.Count;
            var array = new Interval[count];

            for (int i = 0; i < count; i++)
            {
                var state = states[i];
                var interval = new Interval(state.Name, state.Min, state.Max);
                array[i] = interval;
            }

            _states = array;
            Value = data.Value;
        }

        public void Initialize(int value)
        {
            Value = value;
        }

        private void IncValue(int increment)
        {
            IncValue(increment, Min, Max);
        }

        private void IncValue(int increment, int min, int max)
        {
            var v = Value + increment;
            var a = Math.Max(min, Min);
            var b = Math.Min(max, Max);

            // Example on a 0 to 24 loop: 23 plus 3 gives 26 % 24 + 0 = 2. A result below Min keeps
            // its negative remainder and is clamped to Min.
            if (_loop)
            {
                v = v % Max + Min;
            }

            Value = Mathf.Clamp(v, a, b);
        }

        private void IncMax(int increment)
        {
            var v = Max + increment;
            Max = Mathf.Clamp(v, Min, int.MaxValue);
        }

        private void IncMin(int increment)
        {
            var v = Min + increment;
            Min = Mathf.Clamp(v, int.MinValue, Max);
        }

        public void Change(ChangesData data)
        {
            var type = data.Type;
            var goal = data.Goal;
            var value = data.Value;

            if (type == EffectType.boost)
            {
                // Moves toward the goal without passing it: value 40, goal 50 and step 15 give 55,
                // which is clamped to 50. At the goal the sign is 0 and nothing changes.
                var sign = Math.Sign(goal - Value);
                var a = Math.Max(goal, Value);
                var b = Math.Min(goal, Value);

                IncValue(sign * value, b, a);
            }

            if (type == EffectType.down)
            {
                // Only lowers a value that is above the goal, and stops at the goal: 30 with goal
                // 20 and step 15 ends at 20.
                if (Value <= goal)
                {
                    return;
                }

                IncValue(-value, goal, Max);
            }

            if (type == EffectType.up)
            {
                if (Value >= goal)
                {
                    return;
                }

                IncValue(value, Min, goal);
            }

            // The limit types shift the bound itself by Goal; Min cannot rise past Max and Max
            // cannot fall below Min.
            if (type == EffectType.minLimit)
            {
                IncMin(goal);
            }

            if (type == EffectType.maxLimit)
            {
                IncMax(goal);
            }

            if (type == EffectType.increment)
            {
                IncValue(value);
            }
        }

        private bool InRange(int value, int a, int b)
        {
            var min = Math.Min(a, b);
            var max = Math.Max(a, b);
            // Inclusive, and the order of a and b does not matter.
            return !(min > value || value > max);
        }

        private void RefreshCurrentState()
        {
            var oldState = CurrentState;
            CurrentState = null;
            foreach (var s in _states ?? Array.Empty<Interval>())
            {
                // On a looping scale, an interval whose Min is above its Max wraps around: with
                // range 0 to 24 and interval 20 to 6, both 22 and 3 match. On a non-looping scale
                // such an interval never matches.
                if (_loop && s.Min > s.Max && (InRange(Value, Min, s.Max) || InRange(Value, s.Min, Max)))
                {
                    CurrentState = s;
                    break;
                }

                if (s.Min > _value || _value > s.Max)
                {
                    continue;
                }

                CurrentState = s;
                break;
            }

            // States are compared by reference.
            if (oldState == CurrentState)
            {
                return;
            }

            SendChangeState(CurrentState, EffectsData.ON);
            SendChangeState(oldState, EffectsData.OFF);
        }

        private void SendChangeState(IMinMax state, string ending)
        {
            if (state == null)
            {
                return;
            }

            var uid = $"{Name}.{state.Name}";
            _onChangeState(uid + ending);
        }
    }
}
