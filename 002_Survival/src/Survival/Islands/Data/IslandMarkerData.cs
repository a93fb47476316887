/*
 * Looks up marker settings by island type, returning the first match or a fresh MarkerData.Default
 * when no entry has that type.
 */
using System.Linq;
using UnityEngine;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Islands/IslandsMarkerData",fileName = "IslandMarkerData")]
    public class IslandMarkerData : ScriptableObject
    {
        [SerializeField]
        private MarkerData[] _markerData;

        public MarkerData GetMarkerData(IslandTypes type)
        { 
            return _markerData.FirstOrDefault(x => x.Type == type) ?? MarkerData.Default;
        }
    }
}
