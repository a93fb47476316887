using System;

namespace Things.Models
{
    /// <summary>
    /// Crafting recipe: the ingredients it consumes and the result it gives.
    /// </summary>
    [Serializable]
    public class Recipe
    {
        public string Uid;
        public string Icon;
        public int Level;
        /// <summary>Uid of a construction that must be built first; empty for none.</summary>
        public string Requirement = string.Empty;
        /// <summary>Crafting time; 0 means available at once.</summary>
        public int Time;
        /// <summary>Dublons that unlock it before the player reaches its level.</summary>
        public int Dublons;
        public Ingredient[] Ingredients = new Ingredient[0];
        public Ingredient Result;
    }
}
