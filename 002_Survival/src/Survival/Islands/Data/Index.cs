/*
 * Serializable island address made of an archipelago and an island number, with 34 islands per
 * archipelago. The constructors, GetNumber and GetUid convert between number pairs, flat numbers
 * and "A.I" strings. Arcipelago is a hidden mirror of Archipelago that Initialize copies back.
 */
using System;
using UnityEngine;

namespace Survival.Islands.Data
{
    [Serializable]
    public struct Index
    {
        [HideInInspector]
        public int Arcipelago;
        public int Archipelago;
        public int Island;

        [NonSerialized] private const int MAX_ISLANDS_IN_ARCHIPELAGO = 34;

        public Index(int arcipelago, int island)
        {
            Archipelago = arcipelago;
            // Island numbers above 34 are clamped to 34; lower values, including 0 or negatives,
            // pass through unchanged.
            Island = OverIslands(island) ? MAX_ISLANDS_IN_ARCHIPELAGO : island;
            Arcipelago = Archipelago;
        }

        /// <summary>
        /// Treats index as zero-based: 35 gives archipelago 2, island 2, while GetNumber on that
        /// result gives 36.
        /// </summary>
        public Index(int index)
        {
            Archipelago = 1 + index / MAX_ISLANDS_IN_ARCHIPELAGO;
            Island = 1 + index % MAX_ISLANDS_IN_ARCHIPELAGO;
            Arcipelago = Archipelago;
        }

        public void Initialize()
        {
            Archipelago = Arcipelago;
        }

        public int GetNumber()
        {
            return (Archipelago - 1) * MAX_ISLANDS_IN_ARCHIPELAGO + Island;
        }

        public static Index GetTutorial()
        {
            return new Index(1, 1);
        }

        public static bool operator ==(Index x, Index y)
        {
            return x.Archipelago == y.Archipelago && x.Island == y.Island;
        }

        public static bool operator !=(Index x, Index y)
        {
            return !(x == y);
        }

        public bool IsTutorial()
        {
            // Equals is not overridden, so this uses the default struct comparison of every field,
            // Arcipelago included, unlike ==.
            return this.Equals(GetTutorial());
        }

        public string GetUid()
        {
            return Archipelago + "." + Island;
        }

        public override string ToString()
        {
            return GetUid();
        }

        private static bool OverIslands(int island)
        {
            return island > MAX_ISLANDS_IN_ARCHIPELAGO;
        }
    }
}
