using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// Tap button of the interface: a click calls the listener set by Listen.
    /// </summary>
    public class UISimpleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        /// <summary>
        /// True while some interface button is held down, so the world under it ignores the tap.
        /// </summary>
        public static bool IsPressed { get; private set; }

        protected Action _callback;
        protected Action<string> _callbackWithUid;
        protected string _uid;

        public virtual void Listen(Action click)
        {
            _callback = click;
        }

        public virtual void Listen(Action<string> click, string uid)
        {
            _callbackWithUid = click;
            _uid = uid;
        }

        public virtual void Unlisten()
        {
            _callback = null;
            _callbackWithUid = null;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            IsPressed = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            IsPressed = false;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Click();
        }

        protected virtual void Click()
        {
            _callback?.Invoke();
            _callbackWithUid?.Invoke(_uid);
        }

        protected virtual void OnDisable()
        {
            IsPressed = false;
        }
    }
}
