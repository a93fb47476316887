using System;
using Acme.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll
{
    /// <summary>
    /// Screen area that turns finger movement into axis values: each drag reports its delta times
    /// the sensitivity, and a frame without movement reports 0.
    /// </summary>
    public class UITouchpad : MonoBehaviour, IJoypad, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        [SerializeField] private float _sence = 1f;

        private Action<float> _onX;
        private Action<float> _onY;
        private bool _moved;
        private bool _moving;

        /// <summary>Raised when a finger touches the pad.</summary>
        public event Action OnTouch;

        public void SetSence(float sence)
        {
            _sence = sence;
        }

        /// <summary>onY may be null when only the horizontal axis is wanted.</summary>
        public void Listen(Action<float> onX, Action<float> onY)
        {
            _onX = onX;
            _onY = onY;
        }

        public void Unlisten()
        {
            _onX = null;
            _onY = null;
        }

        public void StopMove()
        {
            _moved = false;
            _moving = false;
            Send(0f, 0f);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnTouch?.Invoke();
        }

        public void OnDrag(PointerEventData eventData)
        {
            _moved = true;
            _moving = true;
            Send(eventData.delta.x * _sence, eventData.delta.y * _sence);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            StopMove();
        }

        private void LateUpdate()
        {
            if (_moving && !_moved)
            {
                StopMove();
            }

            _moved = false;
        }

        private void OnDisable()
        {
            if (_moving)
            {
                StopMove();
            }
        }

        private void Send(float x, float y)
        {
            _onX?.Invoke(x);
            _onY?.Invoke(y);
        }
    }
}
