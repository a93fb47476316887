/*
 * Holds an island Index set in the inspector and shows or hides the marker by toggling the
 * SpriteRenderers on itself and its active children.
 */
using UnityEngine;
using Survival.Islands.Data;

namespace Survival.GlobalMap.MapView.Other {
    public class MarkerButton : MonoBehaviour {
        [SerializeField]
        private Index _index;

        public Index GetIndex() {
            return _index;
        }

        public void Visible(bool on) {
            SpriteRenderer[] rs = GetComponentsInChildren<SpriteRenderer>();
            foreach (var r in rs) {
                r.enabled = on;
            }
        }
    }
}
