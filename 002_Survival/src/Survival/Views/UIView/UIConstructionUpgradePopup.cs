/*
 * Popup for upgrading a construction. It shows the current and next level icons, a header and one
 * slot per required ingredient, with cancel and upgrade buttons.
 */
using System;
using System.Collections.Generic;

using Acme.Gui.Abstractions;
using Acme.Helpers;

using Survival.Widgets.UI.Button;

using Things.Models;

using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIConstructionUpgradePopup : AbstractWindowPrefab 
    {
        [SerializeField] private Image _currentLevel;
        [SerializeField] private Image _nextLevel;
        [SerializeField] private Text _header;
        [SerializeField] private UIUpgradableResultSlot[] _ingredients;
        [SerializeField] private UISimpleButton _cancel;
        [SerializeField] private UISimpleButton _upgrade;

        public override void Unlisten()
        {
            _cancel.Unlisten();
            _upgrade.Unlisten();
        }

        public void Listen(Action onUpgrade, Action onCancel)
        {
            _cancel.Listen(onCancel);
            _upgrade.Listen(onUpgrade);
        }

        /// <summary>
        /// items, counts and currents are read side by side by index. counts and currents need at
        /// least items.Count entries, and items may not outnumber _ingredients.
        /// </summary>
        public void Show(string currentIcon, string nextIcon, 
            List<Item> items, List<int> counts, List<int> currents, string text)
        {
            global::Other.UISupport.UISupport.SetSprite(_currentLevel, currentIcon);
            global::Other.UISupport.UISupport.SetSprite(_nextLevel, nextIcon);
            _header.text = text.ToUpper();

            // All slots are hidden first, so slots left over from a longer earlier list do not
            // stay visible.
            foreach (var ingredient in _ingredients)
                ingredient.Deactivate();

            for (int i = 0; i < items.Count; i++)
            {
                _ingredients[i].Activate();
                // For example, with two items, slots 0 and 1 show, each with its needed count and
                // current amount, and the rest stay hidden.
                _ingredients[i].Set(items[i], counts[i], false, currents[i]);
            }
        }
    }
}
