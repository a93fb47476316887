/*
 * Holds a serialized list of requirement sets, one per anchor uid, in a ScriptableObject asset,
 * and returns the requirement that applies to a given anchor.
 */
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.GlobalMap.Data
{
    [CreateAssetMenu(menuName = "Islands/AnchorRequired", fileName = "AnchorRequired")]
    public class AnchorRequired : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_anchors")] [SerializeField] private List<AnchorRequiredModel> _anchors;
        
        /// <summary>
        /// Only the first requirement of the matching anchor is used. An unknown uid falls back to
        /// the first anchor's first requirement, so the list needs at least one anchor with at
        /// least one requirement.
        /// </summary>
        public AnchorRequiredModel.Requirement GetRequirements(int anchor)
        {
            var target = _anchors.Find(a => a.Uid == anchor);
            if (target != null)
                return target.Requirements[0];
            return _anchors[0].Requirements[0];
        }

        public override void Clear()
        {
            _anchors.Clear();
        }
    }
    
    [System.Serializable]
    public class AnchorRequiredModel
    {
        public int Uid;
        public List<Requirement> Requirements;

        [System.Serializable]
        public class Requirement
        {
            public string Uid;
            public bool IsConstructions;
            public bool IsCost;
            public int Count;
            public int Food;
            public int Water;
        }
    }
}
