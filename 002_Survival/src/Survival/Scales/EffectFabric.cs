/*
 * Turns effect records into live effect objects and keeps them in a list until they end. Create
 * makes one effect per action, using EffectLimit for max and min limit types and Effect otherwise;
 * each gets the change callback and Remove, so it can end itself. DeactivateEffect ends every
 * effect whose CheckToEnd accepts a signal, and ClearAll ends all of them. Removing an effect also
 * removes its view through EffectViewManager, and Create asks that manager for a view when the
 * record has one.
 */
using Survival.Scales.DataBase;
using Survival.Scales.Effects;
using Survival.Scales.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Scales
{
    public class EffectFabric
    {
        private readonly EffectViewManager _effectViewManager;
        private readonly List<IEffect> _effects = new List<IEffect>();

        public EffectFabric(EffectViewManager effectViewManager)
        {
            _effectViewManager = effectViewManager;
        }

        public void Create(EffectData effect, Action<string, ChangesData> change)
        {
            var actions = effect.Actions;
            // A record with no actions creates nothing, not even a view.
            if (actions.Count == 0)
            {
                return;
            }

            var uid = effect.Uid;

            foreach (var action in actions)
            {
                var act = new EffectActionData();
                // The adjustment below is applied to act, the new object, rather than to the
                // record's action.
                act.Clone(action);
                    
                if (SubscriptionManager.IsPremium)
                {
                    if (uid == "Thirst.norm" && action.Characteristic == "Thirst" || 
                        uid == "Hunger.norm" && action.Characteristic == "Hunger")
                    {
                        // Scales RepeatTime by 1.3 and rounds: 10 becomes 13, 7 becomes 9 (from
                        // 9.1).
                        act.RepeatTime = Mathf.RoundToInt(act.RepeatTime * 1.3f);
                    }
                }
                
                IEffect createdEffect;
                // The type test reads the original action; the clone is what the effect receives.
                if (   action.Type == EffectType.maxLimit
                    || action.Type == EffectType.minLimit
                )
                {
                    createdEffect = new EffectLimit(uid, act, effect.Endings, change, Remove);    
                }
                else
                {
                    createdEffect = new Effect(uid, act, effect.Endings, change, Remove);
                }
                _effects.Add(createdEffect);
            }

            CreateViews(effect);
        }

        public void DeactivateEffect(string signal)
        {
            // Matches are collected first so Remove can change _effects without disturbing the
            // loop.
            var effects = _effects.FindAll(e => e.CheckToEnd(signal));

            if (effects.Count == 0)
            {
                return;
            }

            foreach (var effect in effects)
            {
                Remove(effect);
            }
        }

        private void Remove(IEffect effect)
        {
            RemoveView(effect);
            effect.Deactivate();
            _effects.Remove(effect);
        }

        private void RemoveView(IEffect effect)
        {
            _effectViewManager.Remove(effect.UidHead);
        }

        private void CreateViews(EffectData effectData)
        {
            if (effectData.View.IsNull())
            {
                return;
            }

            _effectViewManager.Create(effectData);
        }
        
        public void ClearAll()
        {
            // Walks from the end because Remove shrinks _effects on every step.
            for (int i = _effects.Count; i > 0 ; i--)
            {
                var item = _effects[i-1];
                Remove(item);
            }
        }
    }
}
