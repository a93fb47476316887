/*
 * Asset holding per-island-type place limits for enemies, trash and containers, plus enemy and
 * trash entries. The three GetMax methods share GetPlace and return 0 when the type has no row.
 * GetAvailableTrash hands out a list copy of the trash entries with their Probability weights.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Islands.Data.Enemies;
using UnityEngine;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Settings/Islands objects settings",fileName = "IslandsObjectSettings")]
    public  class IslandsEnvironmentObjects: ScriptableObject
    {
        [SerializeField]
        private MaxPlaces[] _maxPlaces;

        [Header("Островная живность и окружение")]
        [SerializeField]
        private Enemy[] _enemy;
        [SerializeField]
        private Trashes[] _trashes;

        public int GetMaxEnemiesPlacesForIsland(IslandTypes type)
        {
            var place = GetPlace(type);
            
            if (place == null)
            {
                return 0;
            }

            return place.MaxEnemy;
        }
        
        public int GetMaxTrashPlacesForIsland(IslandTypes type)
        {
            var maxPlaces = GetPlace(type);
            
            if (maxPlaces == null)
            {
                return 0;
            }

            return maxPlaces.MaxTrash;
        }
        
        public int GetMaxContainerPlacesForIsland(IslandTypes type)
        {
            var maxPlaces = GetPlace(type);
            
            if (maxPlaces == null)
            {
                return 0;
            }

            return maxPlaces.MaxContainer;
        }

        /// <summary>
        /// FirstOrDefault takes the first row with a matching type, so later duplicates are
        /// ignored, and it yields null when none match.
        /// </summary>
        private MaxPlaces GetPlace(IslandTypes island)
        {
            return _maxPlaces.FirstOrDefault(x => x.ForIsland == island);
        }

        /// <summary>
        /// ToList makes a new list on each call, so callers can reorder or remove entries without
        /// touching the asset.
        /// </summary>
        public List<Trashes> GetAvailableTrash()
        {
            return _trashes.ToList();
        }        
        
        [System.Serializable]
        public class Trashes
        {
            public string Uid;
            public int Probability;
        }

        /// <summary>
        /// Private nested type, reachable only through the GetMax methods.
        /// </summary>
        [System.Serializable]
        private class MaxPlaces
        {
            public IslandTypes ForIsland;
            public int MaxEnemy;
            public int MaxTrash;
            public int MaxContainer;
        }

    }
}
