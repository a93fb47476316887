/*
 * Serialized effect definitions: each effect has a uid, view images, characteristic actions and
 * end conditions. GetOnStart finds the effect for a start signal by appending ".on" to each uid.
 * That is the same ending that characteristic states and clothing changes send. GetWindowView
 * turns an effect's actions into display rows.
 */
using System;
using System.Collections.Generic;
using ModestTree;
using Survival.Models;
using UnityEngine;

namespace Survival.Scales.DataBase
{
    [Serializable]
    public class EffectData
    {
        public string Uid;
        public EffectViewData View;
        public List<EffectActionData> Actions;
        public List<EndEffect> Endings;
        public bool IsSaveNeed;
        public bool IsParallel;
        public string HintKey;
    }

    /// <summary>
    /// One change an effect makes to a characteristic; RepeatTime is the delay in seconds between
    /// applications, and with 0 the change is applied once.
    /// </summary>
    [Serializable]
    public class EffectActionData
    {
        public string Characteristic;
        public EffectType Type;
        public int Goal;
        public int Value;
        public int RepeatTime;
        public bool IsInvertOnEnd;
        public string Localization;
        public string Icon;

        /// <summary>
        /// Copies every field from other into this instance rather than returning a new one.
        /// </summary>
        public void Clone(EffectActionData other)
        {
            Characteristic = other.Characteristic;
            Type = other.Type;
            Goal = other.Goal;
            Value = other.Value;
            RepeatTime = other.RepeatTime;
            IsInvertOnEnd = other.IsInvertOnEnd;
            Localization = other.Localization;
            Icon = other.Icon;
        }
    }

    [Serializable]
    public class EffectViewData
    {
        public ViewData Background;
        public ViewData Icon;

        /// <summary>
        /// True only when both the icon and the background have no image.
        /// </summary>
        public bool IsNull()
        {
           return Icon.Image.IsEmpty() && Background.Image.IsEmpty();
        }
    }

    [Serializable]
    public class ViewData
    {
        public string Image;
        public float Fill;
    }

    [Serializable]
    public class EndEffect
    {
        public EndType End;
        public string EndValue;
        public string EndSignal;
    }

    public class WindowView
    {
        public string Localization;
        public string Icon;
        public string Value;
    }

    [CreateAssetMenu(menuName = "Survival/EffectsData", fileName = "EffectsData")]
    public class EffectsData : DownloadableScriptableObject
    {
        public const string ON = ".on";
        public const string OFF = ".off";
        [SerializeField]
        private List<EffectData> _effects;

        public EffectData GetOnStart(string uid)
        {
            // Example: the signal "cold.on" finds the effect whose Uid is "cold"; null when
            // nothing matches.
            return _effects.Find(e => e.Uid + ON == uid);
        }

        public List<WindowView> GetWindowView(string uid)
        {
            var result = new List<WindowView>();
            var effect = _effects.Find(e => e.Uid == uid);

            // An unknown uid, or an effect without actions, yields an empty list, not null.
            if (effect == null || effect.Actions == null)
            {
                return result;
            }

            foreach (var action in effect.Actions)
            {
                // Limit actions show their Goal and all others their Value, always as an absolute
                // number: a maxLimit with Goal -10 shows "10".
                var value = action.Type != EffectType.maxLimit && action.Type != EffectType.minLimit
                    ? action.Value
                    : action.Goal;

                var view = new WindowView
                {
                    Localization = action.Localization,
                    Icon = action.Icon,
                    Value = Math.Abs(value).ToString()
                };
                
                result.Add(view);
            }

            return result;
        }
    }
}
