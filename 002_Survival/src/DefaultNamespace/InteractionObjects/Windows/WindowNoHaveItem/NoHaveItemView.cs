/*
 * Sliding window that lists items with their quantities and localized names. SetItems fills the
 * parallel slot and name arrays by index, and Listen and Unlisten attach or detach one close
 * callback on every close button.
 */
using System;
using Acme.Localization.Controllers;
using Survival.Widgets.UI.Button;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.InteractionObjects.Windows.WindowNoHaveItem
{
    public class NoHaveItemView: SlidingWindowPrefab
    {
        [Inject] private LocalizationManager _localization;
        
        [SerializeField] private UIUpgradableResultSlot[] _slots;
        [SerializeField] private Text[] _slotForNames;
        [SerializeField] private UISimpleButton[] _onCloseButtons;

        public void Listen(Action onClose)
        {
            foreach (var btn in _onCloseButtons)
            {
                btn.Listen(onClose);
            }
        }

        /// <summary>
        /// Slots past items.Length are hidden, and items past the slot count are not shown.
        /// quantity needs an entry for every shown item. Each name is localized from the item's uid
        /// and "Name".
        /// </summary>
        public void SetItems(Item[] items, int[] quantity)
        {
            for (int i = 0; i < _slots.Length; i++)
            {
                if (i >= items.Length)
                {
                    _slots[i].gameObject.SetActive(false);
                    _slotForNames[i].gameObject.SetActive(false);
                }
                else
                {
                    _slots[i].gameObject.SetActive(true);
                    _slots[i].Set(items[i], quantity[i], true, -1);
                    _slotForNames[i].gameObject.SetActive(true);
                    _slotForNames[i].text = _localization.Get(items[i].Uid.Uid, "Name", false);
                }
            }
        }

        public override void Unlisten()
        {
            foreach (var btn in _onCloseButtons)
            {
                btn.Unlisten();
            }
        }
    }
}
