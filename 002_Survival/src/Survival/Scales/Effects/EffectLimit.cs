/*
 * Effect variant for limit changes. When it inverts on end, the constructor applies the change
 * once straight away and starts no timer. Deactivate then applies the change again with Goal
 * negated, which moves the bound back. Otherwise it behaves like Effect: it applies the change
 * after RepeatTime seconds and repeats with that delay, or with a delay of 0 removes itself after
 * one application.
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
    public class EffectLimit : IEffect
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

        public EffectLimit(string head, EffectActionData data, List<EndEffect> endings, Action<string, ChangesData> change, Action<IEffect> remove)
        {
            UidHead = head;
            _caracteristicUid = data.Characteristic;
            _changesData = new ChangesData(data.Type, data.Goal, data.Value, UidHead.Split('.')[0]);
            _uid = $"{UidHead}.{_caracteristicUid}";
            _onEffect = change;
            _doRemove = remove;
            InitEnding(endings);
            _loopTime = data.RepeatTime;
            _isInvertOnEnd = data.IsInvertOnEnd;

            // Example: a maxLimit action with Goal 20 raises Max by 20 here, and on its end signal
            // Deactivate lowers it by 20.
            if (_isInvertOnEnd)
            {
                ActInvert();
                return;
            }

            _tween = DOVirtual.DelayedCall(_loopTime, StartLoop, _ignoreUnityTimeScale);
        }

        private void ActInvert()
        {
            _onEffect?.Invoke(_caracteristicUid, _changesData);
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

            // Unlike Effect, a delay of 0 always removes the effect after this call, since
            // inverting effects never reach Act.
            if (_loopTime == 0)
            {
                _doRemove?.Invoke(this);
            }
            else
            {
                _tween = DOVirtual.DelayedCall(_loopTime, Act, _ignoreUnityTimeScale);
            }
        }

        private void InitEnding(List<EndEffect> endings)
        {
            _signalsToEnd = new List<string>();

            // The default end signal "{head}.off" is used when there are no endings and for a
            // signal ending with an empty value; endings of other types are logged and skipped.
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
                // Only Goal is negated, since limit changes move Min or Max by Goal.
                _changesData.Goal = -_changesData.Goal;
                _onEffect?.Invoke(_caracteristicUid, _changesData);
            }

            _isKilled = true;
            _tween.Kill();
        }
    }
}
