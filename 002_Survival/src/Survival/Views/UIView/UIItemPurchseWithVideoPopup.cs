/*
 * Sliding purchase popup that shows a cost, a description and a row of ingredient cells. Listen
 * brings it to the front and wires the coins, shop and close buttons, and Unlisten detaches the
 * same three. SetCells fills the cells from an ingredient list.
 */
using System;
using System.Collections.Generic;
using Acme.Helpers;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

namespace Survival.Views.UIView
{
    public class UIItemPurchseWithVideoPopup : SlidingWindowPrefab
    {
        [SerializeField] private Text _cost;
        [SerializeField] private UISimpleButton _coinsButton;
        [SerializeField] private UISimpleButton _shopButton;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private Text _description;
        [SerializeField] private UIUpgradableResultSlot[] _cells;

        public void Listen(Action onVideo, Action onCoins, Action onClose, Action onShop)
        {
            // SetAsLastSibling makes the popup draw above its siblings.
            transform.SetAsLastSibling();
            _coinsButton.Listen(onCoins);
            _closeButton.Listen(onClose);
            _shopButton.Listen(onShop);
        }

        public override void Unlisten()
        {
            _coinsButton.Unlisten();
            _shopButton.Unlisten();
            _closeButton.Unlisten();
        }

        public void SetCost(int cost)
        {
            _cost.text = cost.ToString();
            GameObjectHelpers.Deactivate(_coinsButton);
        }

        public void SetVisibleVideoButton(bool visible)
        {
        }

        /// <summary>
        /// Cells past the list length are hidden, and the rest are filled in order with false as
        /// the third argument. With 5 cells and 3 ingredients, cells 0–2 show and cells 3–4 hide.
        /// Ingredients beyond the cell count are not shown.
        /// </summary>
        public void SetCells(List<Things.Models.Ingredient> items)
        {
            for (int i = 0; i < _cells.Length; i++)
            {
                _cells[i].gameObject.SetActive(i < items.Count);
                if (i < items.Count)
                {
                    _cells[i].Set(items[i].Item, items[i].Amount, false);
                }
            }
        }

        public void SetDescription(string text)
        {
            _description.text = text;
        }
    }
}
