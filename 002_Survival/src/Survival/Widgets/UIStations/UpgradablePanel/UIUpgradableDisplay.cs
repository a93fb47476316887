/*
 * Station level panel that shows either the current and next level texts with the upgrade button,
 * or a max-level mark without it. SetProgress stores the clamped progress and fills the bar, and a
 * tap on the upgrade button picks its listener by that stored value.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UIStations.UpgradablePanel
{
    /// <summary>
    /// Level of a station and the progress towards the next one. Its upgrade button calls the
    /// enabled listener once the progress is full, the disabled one before that.
    /// </summary>
    public class UIUpgradableDisplay : MonoBehaviour
    {
        [SerializeField] private Text _previous;
        [SerializeField] private Text _next;
        [SerializeField] private Image _progress;
        [SerializeField] private UISimpleButton _upgrade;
        [SerializeField] private GameObject _maxLevel;
        [SerializeField] private GameObject _levels;

        private Action _onEnabled;
        private Action _onDisabled;
        /// <summary>
        /// Starts at 0, so a tap before any SetProgress goes to the disabled listener.
        /// </summary>
        private float _value;

        public void Listen(Action onEnabled, Action onDisabled)
        {
            _onEnabled = onEnabled;
            _onDisabled = onDisabled;
            _upgrade.Listen(OnUpgrade);
        }

        public void Unlisten()
        {
            _onEnabled = null;
            _onDisabled = null;
            _upgrade.Unlisten();
        }

        public void SetMaxLevel()
        {
            SetActive(_maxLevel, true);
            SetActive(_levels, false);
            _upgrade.gameObject.SetActive(false);
        }

        public void SetLevel(string previous, string next)
        {
            SetActive(_maxLevel, false);
            SetActive(_levels, true);
            _upgrade.gameObject.SetActive(true);
            _previous.text = previous;
            _next.text = next;
        }

        public void SetProgress(float normalized)
        {
            // Clamped, so 1.3 is stored as 1 and counts as full, while 0.99 stays short of it.
            _value = Mathf.Clamp01(normalized);
            _progress.fillAmount = _value;
        }

        /// <summary>
        /// Compares against exactly 1, so only a full bar calls the enabled listener. A listener
        /// that is null is skipped.
        /// </summary>
        private void OnUpgrade()
        {
            if (_value >= 1f)
            {
                _onEnabled?.Invoke();
            }
            else
            {
                _onDisabled?.Invoke();
            }
        }

        /// <summary>
        /// Only the max-level and levels objects are optional; the texts, the bar and the button
        /// are expected to be assigned.
        /// </summary>
        private static void SetActive(GameObject target, bool active)
        {
            if (target != null)
            {
                target.SetActive(active);
            }
        }
    }
}
