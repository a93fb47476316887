/*
 * Window that shows one won item with an again button, an optional again text and any number of
 * close buttons. Listen sends the again button to again and every close button to close, and
 * Unlisten releases the same buttons. SetItem fills the single slot, SetAgainText shows the text,
 * and HideAgainText hides it.
 */
using Acme.Gui.Abstractions;
using Acme.Helpers;
using System;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

namespace Survival.Views.UIView
{
    public class UIMainBoxPrizeOpen : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton[] _closeButtons;
        [SerializeField] private UISimpleButton _againButton;
        [SerializeField] private Text _againText;
        [SerializeField] private UIUpgradableResultSlot _itemSlot;

        public void SetItem(Item item, int count)
        {
            _itemSlot.Set(item, count, false);
        }

        public void SetAgainText(string text)
        {
            GameObjectHelpers.Activate(_againText);
            _againText.text = text;
        }

        public void HideAgainText()
        {
            GameObjectHelpers.Deactivate(_againText);
        }

        public void Listen(Action again, Action close)
        {
            _againButton.Listen(again);
            foreach (var button in _closeButtons)
            {
                button.Listen(close);
            }
        }

        public override void Unlisten()
        {
            _againButton.Unlisten();
            foreach (var button in _closeButtons)
            {
                button.Unlisten();
            }
        }
    }
}
