/*
 * Recipe-list entry that stores an index and a callback at Listen and reports that index when
 * tapped. Name and icon, the selection mark, the flash mark and the animator trigger are each set
 * separately, and optional objects that are not assigned are skipped.
 */
using System;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
    /// <summary>
    /// Entry of a recipe list: name and icon; a tap reports the entry's index.
    /// </summary>
    public class UIRecipeSlot : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Text _name;
        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _selected;
        [SerializeField] private GameObject _flash;
        [SerializeField] private Animator _animator;

        /// <summary>
        /// Kept after Unlisten; only the callback is cleared, so a tap then does nothing.
        /// </summary>
        private int _index;
        private Action<int> _onSelect;

        public void Listen(int index, Action<int> onSelect)
        {
            _index = index;
            _onSelect = onSelect;
        }

        public void Unlisten()
        {
            _onSelect = null;
        }

        public void Set(string name, string icon)
        {
            _name.text = name;
            _icon.SetSprite(icon);
        }

        /// <summary>
        /// Toggles only this entry's mark; nothing here deselects other entries.
        /// </summary>
        public void Select()
        {
            SetActive(_selected, true);
        }

        public void Deselect()
        {
            SetActive(_selected, false);
        }

        /// <summary>Blinks the entry to point the player at it.</summary>
        public void Flash(bool flash)
        {
            SetActive(_flash, flash);
        }

        /// <summary>Plays the entry's text animation (trigger hash).</summary>
        public void ShowText(int trigger)
        {
            if (_animator != null)
            {
                _animator.SetTrigger(trigger);
            }
        }

        /// <summary>
        /// Does nothing before Listen or after Unlisten, since the callback is null then.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            _onSelect?.Invoke(_index);
        }

        /// <summary>
        /// Protected so subclasses share the null check for their own optional objects.
        /// </summary>
        protected static void SetActive(GameObject target, bool active)
        {
            if (target != null)
            {
                target.SetActive(active);
            }
        }
    }
}
