/*
 * Scene component listing an island's anchor transforms for drop containers, enemies, trash,
 * resources and resource spots, plus the island's own drop containers. Each GetPlaceFor method
 * indexes one array and falls back to this component's transform for any index outside it,
 * including -1. Each GetMax method reports an array length so callers can pick indices in range.
 */
using System.Collections.Generic;
using System.Linq;
using DropContainers;
using Survival.Islands.ResOnIsland;
using UnityEngine;
namespace Survival.Islands.Data
{
    public class EnvironmentModel : MonoBehaviour
    {
        [SerializeField] 
        public bool DisableGrass;
        [SerializeField] 
        private Transform[] _placesForDropContainers;
        [SerializeField] 
        private Transform[] _placesForEnemy;
        [SerializeField] 
        private Transform[] _placesForTrash;
        [SerializeField] 
        private Transform[] _placesForResources;
        [SerializeField] 
        private DropContainerComponent[] _myDropContainers;
        [SerializeField] 
        private Transform[] _resOnIslandPlaces;
        
        /// <summary>
        /// With three container places, place 2 returns the third transform, while 3 or -1 return
        /// this object's transform.
        /// </summary>
        public Transform GetPlaceForDropContainer(int place)
        {
            if(place >= 0 && place < _placesForDropContainers.Length)
                return _placesForDropContainers[place];
            return this.transform;
        }

        public Transform GetPlaceForEnemy(int place)
        {
            if (place >= 0 && place < _placesForEnemy.Length)
                return _placesForEnemy[place];
            return this.transform;
        }

        public Transform GetPlaceForTrash(int place)
        {
            if (place >= 0 && place < _placesForTrash.Length)
                return _placesForTrash[place];
            return this.transform;
        }
        
        public Transform GetPlaceForResources(int place)
        {
            if (place >= 0 && place < _placesForResources.Length)
                return _placesForResources[place];
            return this.transform;
        }
        
        public Transform GetPlaceForResOnIsland(int place)
        {
            if (place >= 0 && place < _resOnIslandPlaces.Length)
                return _resOnIslandPlaces[place];
            return this.transform;
        }

        public int GetMaxTrashPlaces()
        {
            return _placesForTrash.Length;
        }

        /// <summary>
        /// ToList copies the array into a new list, so callers editing it leave the serialized
        /// array unchanged.
        /// </summary>
        public List<DropContainerComponent> GetMyDropContainers()
        {
            return _myDropContainers.ToList();
        }

        public int GetMaxEnemyPlaces()
        {
            return _placesForEnemy.Length;
        }

        public int GetMaxDropPlaces()
        {
            return _placesForDropContainers.Length;
        }

        /// <summary>
        /// This method and GetMaxResOnIslandPlaces return 0 for a null array instead of reading
        /// Length.
        /// </summary>
        public int GetMaxResourcesPlaces()
        {
            if (_placesForResources == null)
            {
                return 0;
            }

            return _placesForResources.Length;
        }
        
        public int GetMaxResOnIslandPlaces()
        {
            if (_resOnIslandPlaces == null)
            {
                return 0;
            }

            return _resOnIslandPlaces.Length;
        }
    }
}
