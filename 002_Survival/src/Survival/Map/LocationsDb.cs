using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Map
{
    /// <summary>
    /// The lobby map's locations, in marker order, and the marker prefab built for each.
    /// </summary>
    [CreateAssetMenu(menuName = "Map/LocationsDb", fileName = "LocationsDb")]
    public class LocationsDb : ScriptableObject
    {
        [Serializable]
        public class Location
        {
            public string Uid;
            public Sprite MarkerSprite;
        }

        [SerializeField] private List<Location> _locations = new List<Location>();
        [SerializeField] private MarkerView _markerPrefab;

        public List<Location> Locations => _locations;
        public MarkerView MarkerPrefab => _markerPrefab;
    }
}
