/*
 * Serializable map marker settings for one island type: icon and marker names, and a size that
 * ScaleFloat maps to a number.
 */
using UnityEngine;

namespace Survival.Islands.Data
{
    [System.Serializable]
    public class MarkerData
    {
        public IslandTypes Type;
        public string Icon;
        public string Marker;
        public IconScale Scale;

        /// <summary>
        /// Large maps to 0.75; every other IconScale value maps to 0.5.
        /// </summary>
        public float ScaleFloat
        {
            get
            {
                var result = 0.5f;
                if (Scale == IconScale.Large)
                {
                    result = 0.75f;
                }

                return result;
            }
        }
        
        /// <summary>
        /// Builds a new instance on each access, so changing the returned object never alters later
        /// defaults.
        /// </summary>
        public static MarkerData Default
        {
            get { return new MarkerData ()
            {
                Icon = "map_marter_modern_06", Scale = IconScale.Normal, Marker = "map_marter_modern_04"
            };}
        }
    }
}
