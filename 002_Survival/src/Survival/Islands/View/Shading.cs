/*
 * Full-screen fade overlay for the boat trip, driven by two real-time deadlines instead of
 * animation events. ShowShading resets the image to transparent black, brings it to the front, and
 * fires the animator's "Action" trigger. It also stores the callback and arms the deadlines.
 * Update fires the callback once the first deadline passes. If the overlay was started with
 * onStart, a second deadline later hides it and activates the injected SwimIslandWindow. A
 * deadline value of zero means "not armed".
 */
using System;
using Acme.Gui;
using Survival.Islands.View.Windows.View;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Islands.View
{
    public class Shading : MonoBehaviour
    {
        /// <summary>
        /// Seconds from ShowShading until the callback runs.
        /// </summary>
        [SerializeField] private float _timeToCreateBoat;
        /// <summary>
        /// Seconds from ShowShading until the overlay hides and the swim window appears. Used only
        /// when onStart is true.
        /// </summary>
        [SerializeField] private float _timeToEnd;

        [Inject] private SwimIslandWindow _swimWindow;

        private Animator _animator;
        private Action _action;
        private Image _image;
        /// <summary>
        /// Absolute realtimeSinceStartup moment for the callback, or 0 when already fired.
        /// </summary>
        private float _isStart;
        /// <summary>
        /// Absolute moment for hiding the overlay and opening the swim window, or 0 when not armed.
        /// </summary>
        private float _isEnd;
        private bool _showOnStart;

        private void Start()
        {
            _animator = GetComponent<Animator>();
            // Reparents the overlay under the HUD controller so it draws over that part of the UI.
            transform.parent = FindObjectOfType<UIHudController>().transform;
        }

        /// <summary>
        /// Example: with _timeToCreateBoat 1.5 and _timeToEnd 3, called at real time 10 with
        /// onStart true. The callback runs at about 11.5, and the overlay hides and the swim window
        /// opens at about 13.
        /// </summary>
        public void ShowShading(Action action, bool onStart)
        {
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }

            // Starts fully transparent, leaving the animator trigger to fade it in.
            _image.color = new Color(0, 0, 0, 0);
            gameObject.SetActive(true);
            // Last sibling renders on top of the other children of the same parent.
            transform.SetAsLastSibling();
            _action = action;
            // Real time is used so that a paused or scaled timeScale does not stall the fade.
            _isStart = Time.realtimeSinceStartup + _timeToCreateBoat;
            if (onStart)
            {
                _isEnd = Time.realtimeSinceStartup + _timeToEnd;
            }

            _showOnStart = onStart;
            // ShowShading can run before Unity calls Start on a freshly activated object, so the
            // animator is fetched and the overlay reparented here on demand.
            if (_animator == null)
            {
                Start();
            }

            _animator.SetTrigger("Action");
        }

        private void Update()
        {
            // The early return means the end deadline is checked no earlier than the next frame.
            if (_isStart != 0 && _isStart < Time.realtimeSinceStartup)
            {
                _isStart = 0;
                // Without onStart the overlay hides as soon as the callback is due. With onStart
                // it stays up until _isEnd.
                if (!_showOnStart)
                {
                    gameObject.SetActive(false);
                }

                EndAction();
                return;
            }

            if (_isEnd != 0 && _isEnd < Time.realtimeSinceStartup)
            {
                _isEnd = 0;
                gameObject.SetActive(false);
                _swimWindow.gameObject.SetActive(true);
            }
        }

        private void EndAction()
        {
            _action?.Invoke();
        }
    }
}
