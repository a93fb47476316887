using UnityEngine;

namespace Survival.Components.Tags
{
    /// <summary>
    /// Marks the player's hand, where the hook is thrown from and reeled back to.
    /// </summary>
    public class HandTag : MonoBehaviour
    {
    }
}
