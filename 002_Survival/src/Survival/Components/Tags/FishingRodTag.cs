using UnityEngine;

namespace Survival.Components.Tags
{
    /// <summary>
    /// Marks the tip of the fishing rod, where the line starts.
    /// </summary>
    public class FishingRodTag : MonoBehaviour
    {
    }
}
