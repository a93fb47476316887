/*
 * Quest button that records the quest's uid while shown and clears it when hidden, and switches
 * between a highlight look and a shade look whether or not it is shown.
 */
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// HUD button of one quest: shows its icon, is highlighted while the quest is new and shaded
    /// once seen.
    /// </summary>
    public class UIQuestButton : UISimpleButton
    {
        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _highlight;
        [SerializeField] private GameObject _shade;

        /// <summary>
        /// Null after Hide, so a hidden button names no quest.
        /// </summary>
        public string Uid { get; private set; }

        public void Show(string uid, Sprite icon)
        {
            Uid = uid;
            _icon.sprite = icon;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            Uid = null;
            gameObject.SetActive(false);
        }

        public void Highlight()
        {
            SetLook(true);
        }

        public void Shade()
        {
            SetLook(false);
        }

        /// <summary>
        /// Keeps the two looks exclusive: true shows the highlight and hides the shade, and false
        /// does the reverse. Either object may be unassigned and is then skipped.
        /// </summary>
        private void SetLook(bool highlight)
        {
            if (_highlight != null)
            {
                _highlight.SetActive(highlight);
            }

            if (_shade != null)
            {
                _shade.SetActive(!highlight);
            }
        }
    }
}
