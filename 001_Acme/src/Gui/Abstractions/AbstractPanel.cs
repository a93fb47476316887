/*
 * Base for panels that are shown and hidden by toggling their GameObject. Attach(parent) reparents
 * with worldPositionStays false, so the panel keeps its local layout under the new parent. Detach
 * deactivates the panel without destroying it. Unlisten is an empty hook for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Acme.Gui.Abstractions {
    public class AbstractPanel : MonoBehaviour {
        public virtual void Attach(Transform parent) {
            if (gameObject != null) {
                transform.SetParent(parent, false);
                gameObject.SetActive(true);
            }
        }

        public virtual void Attach() {
            if (gameObject != null) {
                gameObject.SetActive(true);
            }
        }

        public virtual void Detach() {
            if (gameObject != null) {
                gameObject.SetActive(false);
            }
        }

        public virtual void Unlisten() {
        }
    }
}
