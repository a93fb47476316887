using System;
using Things.Enums;

namespace Things.Models
{
    /// <summary>
    /// Catalogue entry of a thing: stacking, wear, use and the sprites that show it.
    /// </summary>
    [Serializable]
    public class Item
    {
        public static readonly ThingType None = new ThingType("None");

        public ThingType Uid;
        public int Durability;
        public int StackSize = 1;
        public bool Stackable;
        public bool IsDesctructable = true;
        public bool IsSpecial;
        public ThingUse Use;
        public ThingClass Kind;
        /// <summary>Sprite names.</summary>
        public string Icon;
        public string BackgroundIcon;

        public bool Is(ThingType type)
        {
            return Uid == type;
        }
    }
}
