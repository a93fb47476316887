/*
 * Shows one status bar with a fill image, current and max amounts, and show and hide animations.
 * Show activates the object and fires the "Show" trigger. Hide only fires "Hide", and
 * OnAnimationDone later deactivates the object. SetValue picks between a compact player-screen
 * layout and a full backpack layout.
 */
using Other.UISupport;
using Survival.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIStatus : MonoBehaviour
    {
        [SerializeField] private string _uid;
        [SerializeField] private Animator _animator;
        [SerializeField] private Text _currentAmount;
        [SerializeField] private Text _maxAmount;

        [SerializeField] private GameObject _poloska;
        [SerializeField] private Image _image;
        [SerializeField] private Image _icon;

        /// <summary>
        /// Logical visibility. Hide clears it even though the object stays active until
        /// OnAnimationDone runs.
        /// </summary>
        private bool _isVisible;

        private Survival.Views.HintStatus.HintStatusComponent _myHint;

        public string Uid => _uid;

        /// <summary>
        /// Re-fires a trigger that matches the logical visibility each time the object is enabled,
        /// so the animator picks up the right state again. It also caches the hint component found
        /// in children.
        /// </summary>
        private void OnEnable()
        {
            if (_animator != null)
            {
                _animator.SetTrigger(!_isVisible ? "SetHide" : "SetShow");
            }

            _myHint = GetComponentInChildren<Survival.Views.HintStatus.HintStatusComponent>();
        }

        public void Show()
        {
            if (_isVisible)
            {
                return;
            }

            gameObject.SetActive(true);
            _isVisible = true;

            if (_animator != null)
            {
                _animator.SetTrigger("Show");
            }
        }

        /// <summary>
        /// Without an animator, nothing here deactivates the object. It stays active until
        /// OnAnimationDone is called.
        /// </summary>
        public void Hide()
        {
            if (!_isVisible)
            {
                return;
            }

            _isVisible = false;

            if (_animator != null)
            {
                _animator.SetTrigger("Hide");
            }
        }

        public void OnAnimationDone()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The fill is value / max as floats, so max 0 gives infinity or NaN instead of throwing.
        /// On the player screen, the full backpack layout is used while this status's hint is
        /// showing, and the compact layout otherwise. Off the player screen, the backpack layout is
        /// always used.
        /// </summary>
        public void SetValue(float value, float max, bool isPlayerScreen)
        {
            _image.fillAmount = value / max;
            
            if (isPlayerScreen && _myHint != null && _myHint.IShowNow)
            {
                ShowStatusInBackpack(value, max);
            }
            else
            if (isPlayerScreen)
            {
                ShowStatusOnPlayerScreen(value, max);
            }
            else
            {
                ShowStatusInBackpack(value, max);
            }
        }

        private void ShowStatusOnPlayerScreen(float value, float max)
        {
            // Shows the number only below half. Example: 30 of 100 gives 0.3 and shows "30", while
            // 70 of 100 hides it. The bar and max label are hidden and the icon shown.
            if (value / max < 0.5)
            {
                _currentAmount.gameObject.SetActive(true);
                _currentAmount.text = value.ToString();
            }
            else
            {
                _currentAmount.gameObject.SetActive(false);
            }

            _poloska.SetActive(false);
            _maxAmount.gameObject.SetActive(false);
            _icon.enabled = true;
        }

        /// <summary>
        /// Full layout: current and max numbers and the bar are shown and the icon is hidden.
        /// </summary>
        private void ShowStatusInBackpack(float value, float max)
        {
            _currentAmount.text = value.ToString();
            _maxAmount.text = max.ToString();

            _currentAmount.gameObject.SetActive(true);
            _poloska.SetActive(true);
            _maxAmount.gameObject.SetActive(true);
            _icon.enabled = false;
        }
    }
}
