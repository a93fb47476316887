/*
 * Ring that restarts at empty on StartProgress and fills by scaled frame time in Update. It hides
 * once the duration has passed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// Ring that fills over a duration (a weapon's reload), then hides.
    /// </summary>
    public class UIRoundProgressBar : MonoBehaviour
    {
        [SerializeField] private Image _fill;

        private float _duration;
        private float _elapsed;
        private bool _running;

        public void StartProgress(float duration)
        {
            _duration = duration;
            _elapsed = 0f;
            // A duration of zero or less never runs, which keeps Update from dividing by zero and
            // leaves the ring hidden.
            _running = duration > 0f;
            _fill.fillAmount = 0f;
            _fill.gameObject.SetActive(_running);
        }

        private void Update()
        {
            if (!_running)
            {
                return;
            }

            _elapsed += Time.deltaTime;
            // For a 2-second duration, 0.5 seconds in gives 0.25; Clamp01 keeps the last frame's
            // overshoot at full.
            _fill.fillAmount = Mathf.Clamp01(_elapsed / _duration);
            if (_elapsed >= _duration)
            {
                _running = false;
                _fill.gameObject.SetActive(false);
            }
        }
    }
}
