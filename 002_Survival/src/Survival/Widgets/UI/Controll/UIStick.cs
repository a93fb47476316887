using System;
using Acme.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll
{
    /// <summary>
    /// On-screen stick: the finger's offset from where it touched, divided by the radius and
    /// clamped to the unit circle, is reported on both axes until the finger lifts.
    /// </summary>
    public class UIStick : MonoBehaviour, IJoypad, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        [SerializeField] private float _radius = 100f;
        [SerializeField] private RectTransform _handle;

        private Action<float> _onX;
        private Action<float> _onY;
        private Vector2 _origin;

        /// <summary>Raised when a finger touches the stick.</summary>
        public event Action OnTouch;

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
            Move(Vector2.zero);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _origin = eventData.position;
            OnTouch?.Invoke();
        }

        public void OnDrag(PointerEventData eventData)
        {
            var offset = (eventData.position - _origin) / Mathf.Max(_radius, 1f);
            var length = offset.magnitude;
            Move(length > 1f ? offset / length : offset);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            StopMove();
        }

        private void OnDisable()
        {
            StopMove();
        }

        private void Move(Vector2 value)
        {
            if (_handle != null)
            {
                _handle.anchoredPosition = value * _radius;
            }

            _onX?.Invoke(value.x);
            _onY?.Invoke(value.y);
        }
    }
}
