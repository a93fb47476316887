using System;
using System.Collections.Generic;
using Containers.Models;
using Survival.Models;

namespace Save.Models
{
    /// <summary>
    /// The player's saved state: inventories, counters, studied recipes and the last game's end.
    /// </summary>
    [Serializable]
    public class PlayerJson
    {
        public string Name;
        public int Level;
        /// <summary>Experience gathered towards the next level.</summary>
        public int Expirience;
        public int Dublon;
        public RespawnType RespawnType;
        public bool ToCharacteristic;
        /// <summary>Cause of the last death.</summary>
        public string Death;
        public List<string> RecipeUids = new List<string>();
        /// <summary>Ticks at which each studied recipe is ready, by the index in RecipeUids.</summary>
        public List<long> RecipeTimers = new List<long>();
        public List<StorageJson> Containers = new List<StorageJson>();
        public string[] UidEntries = new string[0];
        public LongEntry[] Entries = new LongEntry[0];
    }
}
