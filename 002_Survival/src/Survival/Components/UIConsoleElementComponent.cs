/*
 * Shows one log line: Show places and fills it and arms a timer that hides it, marks it free again
 * and calls onHide, while Move slides it to a new point. IsFree tells which elements can be
 * reused.
 */
using System;
using DG.Tweening;
using Survival.Views.PrimitiveView;
using UnityEngine;

namespace Survival.Components
{
    /// <summary>
    /// One line of the on-screen item log: shown at a start point, moved between the log's points,
    /// hidden again after its lifetime.
    /// </summary>
    public class UIConsoleElementComponent : MonoBehaviour
    {
        [SerializeField] private SubMessage _message;
        [SerializeField] private float _lifetime = 2f;
        [SerializeField] private float _moveTime = 0.3f;

        private Tween _hide;

        public bool IsFree { get; private set; } = true;

        public void Show(Vector3 start, string icon, string text, string background, Action onHide)
        {
            IsFree = false;
            transform.position = start;
            _message.Set(icon, text, background);
            gameObject.SetActive(true);

            // A new Show before the timer fires drops the old timer, so the earlier onHide never
            // runs and the lifetime starts again.
            _hide?.Kill();
            _hide = DOVirtual.DelayedCall(_lifetime, () =>
            {
                _hide = null;
                // Stops any move still running on the hidden element.
                transform.DOKill();
                gameObject.SetActive(false);
                IsFree = true;
                onHide?.Invoke();
            });
        }

        public void Move(Vector3 point)
        {
            // Ends a move in progress, so the latest point wins.
            transform.DOKill();
            transform.DOMove(point, _moveTime);
        }
    }
}
