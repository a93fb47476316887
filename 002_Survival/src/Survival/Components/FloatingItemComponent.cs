using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// An item drifting on the water; cleared once the hook caught it.
    /// </summary>
    public class FloatingItemComponent : MonoBehaviour
    {
        public bool IsFloating { get; set; } = true;
    }
}
