/*
 * Serialized characteristic definitions, each with a uid, a starting value, a common range and
 * optional named intervals. Get looks up an entry by uid and returns a deep copy, so callers can
 * change the result without touching the asset. An unknown uid is logged and yields null.
 */
using System;
using System.Collections.Generic;
using Survival.Helpers;
using Survival.Models;
using UnityEngine;
using Range = Survival.Helpers.Range;

namespace Survival.Scales.DataBase
{
    [Serializable]
    public class RangeName : Range
    {
        public string Name;

        public RangeName(string name, int min, int max) : base(min, max)
        {
            Name = name;
        }

        public RangeName Clone()
        {
            return new RangeName(Name, Min, Max);
        }
    }

    [Serializable]
    public class CharacteristicData
    {
        public string Uid;
        public int Value;
        public bool NotRange;
        public Range CommonRange;
        public List<RangeName> Intervals;

        /// <summary>
        /// Each interval and the common range are cloned rather than shared, so edits to the copy
        /// stay out of the serialized list.
        /// </summary>
        public CharacteristicData Clone()
        {
            var intervals = new List<RangeName>();
            foreach (var interval in Intervals)
            {
                intervals.Add(interval.Clone());
            }

            return new CharacteristicData
            {
                Uid = Uid,
                Value = Value,
                NotRange = NotRange,
                CommonRange = CommonRange.Clone(),
                Intervals = intervals
            };
        }
    }

    [CreateAssetMenu(menuName = "Survival/CharacteristicsData", fileName = "CharacteristicsData")]
    public class CharacteristicsData : DownloadableScriptableObject
    {
        [SerializeField]
        private List<CharacteristicData> _characteristics;

        public CharacteristicData Get(string uid)
        {
            var res = _characteristics.Find(c => c.Uid == uid);
            if (res != default)
            {
                return res.Clone();
            }

            Debug.LogErrorFormat("[{0}] characteristic with uid ='{1}' not found!\n", GetType(), uid);
            return null;
        }
    }
}
