/*
 * Counts how many colliders currently overlap this trigger and exposes whether at least one is
 * inside. Each enter and exit is logged with the other collider's name.
 */
using UnityEngine;

namespace Survival.Widgets
{
    public class BuilderTrigger : MonoBehaviour
    {
        public bool IsTrigger { get; private set; }

        private bool _isTriggerStay;

        /// <summary>
        /// Incremented on every enter and decremented on every exit.
        /// </summary>
        private int _overlapCount;

        private void OnTriggerEnter(Collider other)
        {
            Debug.Log("trigger enter = " + other.name);
            _overlapCount++;
            IsTrigger = true;
        }

        private void OnTriggerExit(Collider other)
        {
            Debug.Log("trigger exit = " + other.name);
            // The flag stays set while any other collider is still overlapping.
            _overlapCount--;
            IsTrigger = _overlapCount > 0;
        }
    }
}
