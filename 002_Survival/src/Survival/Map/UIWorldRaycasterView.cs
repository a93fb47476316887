/*
 * Handles taps on the map. A tap that moved more than 10 pixels is ignored. It first tries UI
 * objects on the "Marker" layer and clicks the first IWorldButton among them. If none is found, it
 * fires Misclick and casts a physics ray into the world, sending the Uid of a hit LocationView
 * through the LookAt signal.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button.Interfaces;
using Survival.Signals;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Survival.Map {
    public class UIWorldRaycasterView : AbstractPanel, IPointerClickHandler {
        [Inject]
        private MapSignals.LookAt _lookAt;

        [Inject]
        private MapSignals.Misclick _misclick;

        private Camera _cam;
        private int _layerMarker;
        private int _maskMarker;

        private void Start() {
            // The layer index is compared with GameObject.layer, while the bitmask form is what
            // Physics.Raycast needs.
            _layerMarker = LayerMask.NameToLayer("Marker");
            _maskMarker = LayerMask.GetMask("Marker");

            _cam = Camera.main;
        }

        public void OnPointerClick(PointerEventData eventData) {
            // A tap moving more than 10 pixels between press and release counts as a drag and is
            // ignored.
            if (Vector2.Distance(eventData.pressPosition, eventData.position) > 10) {
                return;
            }

            var list = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, list);
            // Only UI hits on the Marker layer can count as button clicks.
            list.RemoveAll(f => f.gameObject.layer != _layerMarker);

            foreach (var raycastResult in list) {
                if (ClickButton(raycastResult.gameObject)) {
                    return;
                }
            }

            // Misclick fires before the world raycast, even if that ray then finds a location.
            _misclick.Fire();
            RaycastWorldSpace(eventData.pressPosition);
        }

        private bool ClickButton(GameObject obj) {
            var button = obj.GetComponent<IWorldButton>();
            if (button != null) {
                button.OnClick();
                return true;
            }

            return false;
        }

        private void RaycastWorldSpace(Vector2 position) {
            RaycastHit hit;
            var ray = _cam.ScreenPointToRay(position);

            // The ray is cast from the press position, not the release position, and is limited to
            // 1000 units and the Marker mask.
            if (Physics.Raycast(ray, out hit, 1000, _maskMarker)) {
                var view = hit.transform.GetComponent<LocationView>();
                if (view != null) {
                    _lookAt.Fire(view.Uid);
                }
            }
        }
    }
}
