/*
 * Serializable drop entry: an item id with a Min–Max count and a Probality weight.
 */
using System;

namespace Survival.Islands.ResOnIsland
{
    [Serializable]
    public class DropsInRes
    {
        public string Item;
        public int Min;
        public int Max;
        public int Probality;
    }
}
