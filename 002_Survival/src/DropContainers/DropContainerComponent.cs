using UnityEngine;

namespace DropContainers
{
    /// <summary>
    /// Marks a scene object (crate, crate piece, enemy corpse) as a lootable container; Uid names
    /// its model when the type has none in the asset.
    /// </summary>
    public class DropContainerComponent : MonoBehaviour
    {
        public string Uid;
        public TypeDropContainers TypeDropContainers;
    }
}
