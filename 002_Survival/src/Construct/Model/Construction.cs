/*
 * Serialized definition of one buildable item: uid, allowed placement, upgrade ladder with
 * ingredients and icons, and prefabs per level. GetSection turns a grid location into a new
 * Section carrying this placement.
 */
namespace Construct.Model
{
    using Acme.Helpers;
    using Things.Models;
    using UnityEngine;

    [System.Serializable]
    public class Construction
    {
        public enum ConstructionKind
        {
            Structure,
            HighStructure,
        }

        [System.Serializable]
        public class Upgrade
        {
            public int             Level;
            public Ingredient[]    Ingredients;
            public string          Icon;
        }

        public          string           Uid;
        [EnumFlagsList]
        public          Air              Placement;
        public          SectionType      SectionType;
        public          SectionType      SupprotType;
        [SerializeField]
        private         ConstructionKind _kind;
        public          Upgrade[]        Upgrades;
        [SerializeField]
        private         GameObject[]     _prefabs;

        public ConstructionKind Kind => _kind;
        public int MaxLevel => Upgrades.Length;
        public float Scale = 1;

        /// <summary>
        /// Levels past the end fall back to the last prefab; with three prefabs, level 5 returns
        /// index 2.
        /// </summary>
        public GameObject Prefab(int level)
        {
            if (level >= _prefabs.Length)
                return _prefabs[_prefabs.Length - 1];

            return _prefabs[level];
        }

        /// <summary>
        /// The parameterless Section constructor assigns a fresh Guid, so each call yields a
        /// distinct uid.
        /// </summary>
        public Section GetSection(Location location, int angle = 0)
        {
            return new Section
            {
                X = location.X,
                Y = location.Y,
                Z = location.Z,
                Orientation = this.Placement,
                Angle = angle,
            };
        }

	}
}
