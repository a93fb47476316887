using System;
using DG.Tweening;

namespace DropContainers
{
    /// <summary>
    /// The lid-opening animation of crates that have one; the contents show when it ends.
    /// </summary>
    public class Opening
    {
        private const float Duration = 1f;

        private Tween _running;

        /// <summary>
        /// Plays the animation and then calls onDone; a new run cuts the one still playing short
        /// without its callback.
        /// </summary>
        public void Run(Action onDone)
        {
            _running?.Kill();
            _running = DOVirtual.DelayedCall(Duration, () =>
            {
                _running = null;
                onDone();
            });
        }
    }
}
