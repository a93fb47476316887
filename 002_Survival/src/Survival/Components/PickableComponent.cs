using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// An item object in the world that can be picked up; Uid names its loot in Pickables.
    /// </summary>
    public class PickableComponent : MonoBehaviour
    {
        [SerializeField] private string _uid;
        [SerializeField] private bool _special;

        public string Uid => _uid;

        /// <summary>Special items are handed over by uid instead of as inventory items.</summary>
        public bool Special => _special;

        /// <summary>Cleared once the item was caught, so it is not taken twice.</summary>
        public bool IsPickable { get; set; } = true;

        /// <summary>
        /// Stops the item's physics: its colliders are turned off and its body no longer moves by itself.
        /// </summary>
        public void Disable()
        {
            foreach (var collider in GetComponentsInChildren<Collider>())
            {
                collider.enabled = false;
            }

            var body = GetComponent<Rigidbody>();
            if (body != null)
            {
                body.isKinematic = true;
            }
        }

        public void Destroy()
        {
            Object.Destroy(gameObject);
        }
    }
}
