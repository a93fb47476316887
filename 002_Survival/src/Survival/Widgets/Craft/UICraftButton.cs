/*
 * A tap sets Playing, resets the timer and calls start. Update then adds frame time, fills the
 * image toward 1 and, once the duration is reached, stops and calls craft. Unlisten or disabling
 * the object stops it without crafting.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets.Craft
{
    /// <summary>
    /// Craft button: a tap calls start and fills the button over the duration; when it is full
    /// the craft listener runs. Taps while it fills are ignored.
    /// </summary>
    public class UICraftButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image _fill;
        [SerializeField] private float _duration = 1f;

        private Action _onStart;
        private Action _onCraft;
        private float _elapsed;

        public bool Playing { get; private set; }

        public void Listen(Action onStart, Action onCraft)
        {
            _onStart = onStart;
            _onCraft = onCraft;
        }

        public void Unlisten()
        {
            _onStart = null;
            _onCraft = null;
            Stop();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Playing)
            {
                return;
            }

            Playing = true;
            _elapsed = 0f;
            _onStart?.Invoke();
        }

        private void Update()
        {
            if (!Playing)
            {
                return;
            }

            _elapsed += Time.deltaTime;
            if (_fill != null)
            {
                // With the default 1 s, the fill is 0.25 after 0.25 s.
                _fill.fillAmount = Mathf.Clamp01(_elapsed / _duration);
            }

            if (_elapsed >= _duration)
            {
                // Stop runs before the craft callback, so the callback sees Playing false and the
                // fill empty.
                Stop();
                _onCraft?.Invoke();
            }
        }

        /// <summary>
        /// Disabling drops a fill in progress; onCraft is never called for it.
        /// </summary>
        private void OnDisable()
        {
            Stop();
        }

        private void Stop()
        {
            Playing = false;
            if (_fill != null)
            {
                _fill.fillAmount = 0f;
            }
        }
    }
}
