using System;
using Things.Enums;

namespace Survival.Ux
{
    /// <summary>
    /// A harvestable resource: the tool it needs, its hits, its drop and its respawn time.
    /// </summary>
    [Serializable]
    public class Resource
    {
        public string Uid;
        /// <summary>Uid of the item it drops.</summary>
        public string Item;
        public int Min = 1;
        public int Max = 1;
        public int Health = 1;
        /// <summary>The tool use that harvests it.</summary>
        public ThingUse Types;
        /// <summary>Seconds until it grows back.</summary>
        public float Refresh;
    }
}
