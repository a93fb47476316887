/*
 * Marks a scene object with its resource type. It also holds a tool string that is hidden from the
 * inspector.
 */
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
    public class ResOnIslandComponentMarker : MonoBehaviour
    {
        public Model.ResType Type;
        /// <summary>
        /// Not shown in the inspector, so its value comes from code or serialized data.
        /// </summary>
        [HideInInspector]
        public string Tool;
    }
}
