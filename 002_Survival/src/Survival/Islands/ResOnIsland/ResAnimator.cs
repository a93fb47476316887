/*
 * Plays a one-shot animation on a resource object. It tilts the object on Z to a configured angle,
 * waits a second, then deactivates it.
 */
using DG.Tweening;
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
    public class ResAnimator : MonoBehaviour
    {
        [SerializeField] private float _angle;
        /// <summary>
        /// Keeps the current X and Y rotation and tweens only Z to _angle over 2 seconds with Flash
        /// easing. On completion, the pause-then-hide chain starts.
        /// </summary>
        public void Show()
        {
            transform.DORotate(new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, _angle), 2)
                .SetEase(Ease.Flash).OnComplete(OnEndAnim);
        }

        private void OnEndAnim()
        {
            // The 1-second pause runs through DOTween rather than a coroutine, so it is not tied
            // to this component's lifetime.
            DOVirtual.DelayedCall(1, OnEndPause);
        }

        private void OnEndPause()
        {
            // Unity's overloaded equality makes this true once the object has been destroyed
            // during the pause, so the deactivation is skipped rather than touching a dead object.
            if (this == null || gameObject == null)
            {
                return;
            }

            gameObject.SetActive(false);
        }
    }
}
