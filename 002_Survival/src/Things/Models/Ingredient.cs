using System;

namespace Things.Models
{
    /// <summary>
    /// An amount of a thing; Item is resolved from the catalogue at start.
    /// </summary>
    [Serializable]
    public class Ingredient
    {
        public ThingType Thing;
        public int Amount;
        /// <summary>0 means the item's full durability.</summary>
        public int Durability;

        public Item Item { get; set; }
    }
}
