using System.Collections.Generic;
using UnityEngine;

namespace Survival.Map
{
    /// <summary>
    /// Hands out the location controller bound for a uid ("Raft", "BoatIsland", "Temple").
    /// </summary>
    public class LocationFactory
    {
        private readonly List<ILocation> _locations;

        public LocationFactory(List<ILocation> locations)
        {
            _locations = locations;
        }

        /// <summary>
        /// Null, with an error logged, for a uid that no controller carries.
        /// </summary>
        public ILocation Create(string uid)
        {
            var location = _locations.Find(l => l.Uid == uid);
            if (location == null)
            {
                Debug.LogError("[LocationFactory] no location with uid " + uid);
            }

            return location;
        }
    }
}
