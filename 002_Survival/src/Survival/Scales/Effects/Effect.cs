/*
 * Repeating characteristic effect driven by DOTween delayed calls. After RepeatTime seconds it
 * passes its change to the change callback, then schedules itself again with the same delay. With
 * a delay of 0 it instead removes itself, unless it must invert on end. CheckToEnd tells whether a
 * signal ends the effect, and Deactivate can apply the opposite change before it stops the timer.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ModestTree;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using UnityEngine;

namespace Survival.Scales.Effects
{
    public class Effect : IEffect
    {
        private bool _ignoreUnityTimeScale;
        private List<string> _signalsToEnd;
        private string _uid;
        private int _loopTime;
        private Tween _tween;
        private Action<string, ChangesData> _onEffect;
        private Action<IEffect> _doRemove;
        private string _caracteristicUid;
        private ChangesData _changesData;
        private bool _isInvertOnEnd;
        private bool _isKilled;

        public string UidHead { get; private set; }

        public Effect(string head, EffectActionData data, List<EndEffect> endings, Action<string, ChangesData> change, Action<IEffect> remove)
        {
            UidHead = head;
            _caracteristicUid = data.Characteristic;
            // The last argument is the head up to its first dot, so a head "cold.a" gives "cold".
            _changesData = new ChangesData(data.Type, data.Goal, data.Value, UidHead.Split('.')[0]);
            _uid = $"{UidHead}.{_caracteristicUid}";
            _onEffect = change;
            _doRemove = remove;
            InitEnding(endings);
            _loopTime = data.RepeatTime;
            _isInvertOnEnd = data.IsInvertOnEnd;
            _tween = DOVirtual.DelayedCall(_loopTime, StartLoop, _ignoreUnityTimeScale);
        }

        private void StartLoop()
        {
            Act();
        }

        private void Act()
        {
            if (_isKilled)
            {
                return;
            }

            _onEffect?.Invoke(_caracteristicUid, _changesData);

            // With RepeatTime 0 the change runs once. An effect that inverts on end stays
            // registered so that Deactivate can undo it later.
            if (_loopTime != 0)
            {
                _tween = DOVirtual.DelayedCall(_loopTime, Act, _ignoreUnityTimeScale);
            }
            else if (!_isInvertOnEnd)
            {
                _doRemove?.Invoke(this);
            }
        }

        private void InitEnding(List<EndEffect> endings)
        {
            _signalsToEnd = new List<string>();

            // With no endings the effect ends on "{head}.off". An ending with an empty value falls
            // back to the same signal, and endings of other types are logged and skipped.
            if (endings.Count == 0)
            {
                _signalsToEnd.Add($"{UidHead}.off");
            }

            foreach (var end in endings)
            {
                if (end.End != EndType.signal)
                {
                    Debug.LogErrorFormat("[{0}] нужно реализовать варианты окончания эффекта, кроме сигнала!\n", GetType());
                    continue;
                }

                var signal = end.EndValue.IsEmpty() ? $"{UidHead}.off" : end.EndValue;
                _signalsToEnd.Add(signal);
            }
        }

        public bool CheckToEnd(string signal)
        {
            return _signalsToEnd.Contains(signal);
        }

        public void Deactivate()
        {
            if (_isInvertOnEnd)
            {
                // Both Goal and Value are negated, so an increment of 5 becomes an increment of
                // -5.
                _changesData.Goal = -_changesData.Goal;
                _changesData.Value = -_changesData.Value;
                _onEffect?.Invoke(_caracteristicUid, _changesData);
            }

            // The flag is set before Kill(true), which completes the tween and can run its
            // callback; Act then returns without applying the change again.
            _isKilled = true;
            _tween.Kill(true);
        }
    }
}
