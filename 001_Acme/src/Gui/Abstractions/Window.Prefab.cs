/*
 * Window view base that activates on Show and deactivates on Hide. Each call invokes its callback
 * after the state change, and errors are logged and rethrown. Subclasses register a close action
 * with ListenClose. The Escape key, checked every LateUpdate, fires that action at most once per
 * registration.
 */
using System;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Acme.Gui.Abstractions {
    public abstract class AbstractWindowPrefab : MonoBehaviour, IWindowPrefab {
        /// <summary>
        /// Single close handler; a new ListenClose call replaces the previous one.
        /// </summary>
        protected Action _onCloseThisWindow;
        
        public abstract void Unlisten();

        public virtual void Show(Action listen) {
            try {
                if (gameObject != null) {
                    gameObject.SetActive(true);
                }
                
                if (listen != null) {
                    listen();
                }
            }
            catch (Exception e) {
                Debug.LogError(e);
                throw;
            }
        }

        public virtual void Hide(Action onComplete) {
            try {
                if (gameObject != null) {
                    gameObject.SetActive(false);
                }
                
                // Cleared on hide so Escape cannot close a window that is already hidden.
                _onCloseThisWindow = null;
                
                if (onComplete != null) {
                    onComplete();
                }
            }
            catch (Exception e) {
                Debug.LogError(e);
                throw;
            }
        }
        
        protected void ListenClose(Action onClose) {
            _onCloseThisWindow = onClose;
        }
        
        /// <summary>
        /// Runs after all Update calls each frame; the handler is dropped after firing, so holding
        /// or repeating Escape does nothing until ListenClose is called again.
        /// </summary>
        private void LateUpdate() {
            if (Input.GetKeyUp(KeyCode.Escape)) {
                if (_onCloseThisWindow != null) {
                    _onCloseThisWindow();
                    _onCloseThisWindow = null;
                }
            }
        }
    }
}
