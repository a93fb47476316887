using System.Collections.Generic;
using UnityEngine;
using Survival.Islands.Data;
using Survival.Models;
using UnityEngine.Serialization;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Islands/IslandRequired", fileName = "IslandRequired")]
    public class IslandRequired : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_requirements")]
        [SerializeField] 
        private List<IslandRequiredModel> _requirements;

        /// <summary>
        /// Returns null for an island that has no row.
        /// </summary>
        public IslandRequiredModel GetRequirements(Index number)
        {
            return _requirements.Find(r => r.Index == number);
        }

        public override void Clear()
        {
            _requirements.Clear();
        }
        
        /// <summary>
        /// A missing island logs an error and uses the first row's cost. The null check comes after
        /// Find, so a null list throws before reaching the zero-cost branch, and an empty list
        /// uses the zero cost.
        /// </summary>
        public IslandRequiredModel.CostModel GetCost(Index island)
        {   
            var req = _requirements.Find(r => r.Index == island);
            if (req != null)
            {
                return req.Cost;
            }

            Debug.LogError("[IslandRequired] can't find Cost for island " + island);

            if (_requirements != null && _requirements.Count > 0)
            {
                return _requirements[0].Cost;
            }
            else
            {
                Debug.LogError("[IslandRequired] load Islands/IslandRequired. Now it is null."+island);
                return new IslandRequiredModel.CostModel {Water = 0, Food = 0, Time = 0};
            }
        }
    }
}
