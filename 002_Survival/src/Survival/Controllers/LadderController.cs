using UnityEngine;

namespace Survival.Controllers
{
    /// <summary>
    /// The working part of a built ladder; turned off on building previews.
    /// </summary>
    public class LadderController : MonoBehaviour
    {
    }
}
