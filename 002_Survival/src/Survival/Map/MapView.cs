/*
 * Map window that hosts panels and calls one exit callback when Escape is released.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.Map {
    public class MapView : AbstractWindowPrefab {
        private Action _onExit;

        public void Listen(Action onExit) {
            _onExit = onExit;
        }

        public override void Unlisten() {
            _onExit = null;
        }

        public void Attach(IPanel panel) {
            panel.Attach(transform);
        }

        public void Detach(IPanel panel) {
            panel.Detach();
        }

        private void LateUpdate() {
            // The check runs every frame in LateUpdate; nothing happens unless a callback has been
            // set with Listen.
            if (Input.GetKeyUp(KeyCode.Escape)) {
                _onExit?.Invoke();
            }
        }
    }
}
