using Survival.Views;
using UnityEngine;

namespace Survival.Controllers
{
    /// <summary>
    /// The working part of a built ladder (a trigger); turned off on building previews. The player
    /// touching it is on the ladder.
    /// </summary>
    public class LadderController : MonoBehaviour
    {
        private void OnTriggerEnter(Collider other)
        {
            var movement = other.GetComponent<Movement>();
            if (enabled && movement != null)
            {
                movement.EnterLadder(gameObject);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            var movement = other.GetComponent<Movement>();
            if (movement != null)
            {
                movement.ExitLadder(gameObject);
            }
        }
    }
}
