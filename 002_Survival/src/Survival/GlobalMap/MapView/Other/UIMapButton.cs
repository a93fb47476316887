/*
 * A map button driven by Unity's mouse events on its 2D collider. It shrinks slightly while
 * pressed if any click callback is set and restores its size on release. It fires the callbacks
 * only if the pointer moved at most 15 pixels, so a drag across it doesn't count as a click. Each
 * Listen overload fills its own slot without clearing the others, so one click can call several
 * callbacks. Unlisten clears them all.
 */
using DG.Tweening;
using UnityEngine;
using Survival.Islands.Data;
using Survival.Widgets.UI.Button;

namespace Survival.GlobalMap.MapView.Other {
    [RequireComponent(typeof(BoxCollider2D))]
    public class UIMapButton : MonoBehaviour {

        protected System.Action _callback;
        protected System.Action<string> _callbackWithUid;
        protected System.Action<Index> _callbackWithIndex;
        protected System.Action<int> _callbackWithId;

        protected string _uid;
        protected int _id;
        protected Index _index;
        /// <summary>
        /// Starts as a no-op so that OnMouseDown and OnMouseUp can invoke it without a null check.
        /// Unlisten puts the no-op back.
        /// </summary>
        protected System.Action<bool> _press = (bool pressed) => { };
        
        protected float _beginScale;

        protected const float PRESS_TIME = 0.3f;
        private Vector3 _clickPoint;

        private void Start() {
            // Captures the resting scale from the x axis. The press and release tweens scale all
            // axes uniformly from this value.
            _beginScale = transform.localScale.x;
        }
        public virtual void Listen(System.Action click) {
            _callback = click;
        }

        public virtual void Listen(System.Action<string> click, string uid) {
            _callbackWithUid = click;
            _uid = uid;
        }

        public virtual void Listen(System.Action<Index> click, Index index) {
            _callbackWithIndex = click;
            _index = index;
        }

        public virtual void Listen(System.Action<int> click, int uid) {
            _callbackWithId = click;
            _id = uid;
        }

        /// <summary>
        /// Also sets the plain click callback, replacing any given earlier through Listen(Action).
        /// </summary>
        public virtual void Listen(System.Action click, System.Action<bool> press) {
            _callback = click;
            _press = press;
        }

        public virtual void Unlisten() {
            _callback = null;
            _callbackWithId = null;
            _callbackWithIndex = null;
            _callbackWithUid = null;
            _press = (bool pressed) => { };
        }

        private void OnMouseDown() {
            _press.Invoke(true);

            if (IsListen()) {
                transform.DOScale(_beginScale * 0.95f, PRESS_TIME);
            }

            _clickPoint = Input.mousePosition;
        }

        private void OnMouseUp() {
            _press.Invoke(false);

            if (IsListen()) {
                transform.DOScale(_beginScale, PRESS_TIME).OnComplete(OnPointerClick);
            }
            
            // A press that ends more than 15 pixels from where it began, such as 20, counts as a
            // drag and calls nothing.
            if (Mathf.Abs((_clickPoint - Input.mousePosition).magnitude) > 15){
                return;
            }
            
            Click();
        }

        private bool IsListen() {
            return _callback != null || _callbackWithUid != null || _callbackWithId != null ||
                   _callbackWithIndex != null;
        }

        
        
        private void Click() {
            // Clicks are dropped while a UISimpleButton is held down.
            if (UISimpleButton.IsPressed) {
                return;
            }
            
            if (_callback != null) {
                _callback();
            }

            if (_callbackWithUid != null) {
                _callbackWithUid(_uid);
            }

            if (_callbackWithId != null) {
                _callbackWithId(_id);
            }

            if (_callbackWithIndex != null) {
                _callbackWithIndex(_index);
            }
        }

        private void OnPointerClick() {

        }
    }
}
