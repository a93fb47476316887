using UnityEngine;

namespace Survival.Widgets
{
    /// <summary>
    /// Reports overlap with other colliders for build placement.
    /// </summary>
    public class BuilderTrigger : MonoBehaviour
    {
        public bool IsTrigger { get; private set; }

        private bool _isTriggerStay;

        private void OnTriggerEnter(Collider other)
        {
            Debug.Log("trigger enter = " + other.name);
            IsTrigger = true;
        }

        private void OnTriggerExit(Collider other)
        {
            Debug.Log("trigger exit = " + other.name);
            // One exit clears the flag even while another collider is still overlapping.
            IsTrigger = false;
        }
    }
}
