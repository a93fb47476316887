/*
 * Lists the ingredients the player is missing along with their dublon cost. The coins button
 * closes the popup and then runs the caller's OnCoins. The shop button closes the popup and opens
 * the bank window.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Things.Models;

namespace Survival.Windows
{
    /// <summary>
    /// The missing ingredients the player could not pay for: their cells and dublon price
    /// (localization section "ItemPurchaseWithVideo"); the shop button opens the bank to get
    /// dublons, the coins button tries the purchase again.
    /// </summary>
    public class ItemPurchaseWithVideoPopupManager : AbstractWindowManager, IOpen<ItemPurchaseWithVideoPopupManager.Data>, IPopUp
    {
        /// <summary>
        /// Filled by the opener. Missing feeds the cells, Cost feeds the price label, and OnCoins
        /// is the action run after closing. OnCoins may be null.
        /// </summary>
        public class Data
        {
            public List<Ingredient> Missing;
            public int Cost;
            public Action OnCoins;
        }

        private readonly UIItemPurchseWithVideoPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;
        private Data _data;

        public ItemPurchaseWithVideoPopupManager(UIItemPurchseWithVideoPopup view, OnBack onBack, LocalizationManager localization,
            Transitions transitions) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _transitions = transitions;
        }

        public void Open(Data value)
        {
            _data = value;
            _view.SetCells(value.Missing);
            _view.SetCost(value.Cost);
            // The description comes from localization on each Open, not from Data.
            _view.SetDescription(_localization.Get("ItemPurchaseWithVideo", "Description"));
        }

        public override void Listen()
        {
            _view.Listen(null, OnCoins, _onBack.Fire, OnShop);
        }

        private void OnCoins()
        {
            // Kept in a local before closing, then invoked. Null data or a null OnCoins means the
            // button only closes the popup.
            var data = _data;
            _onBack.Fire();
            data?.OnCoins?.Invoke();
        }

        private void OnShop()
        {
            _onBack.Fire();
            _transitions.Bank.Fire();
        }

        /// <summary>
        /// Wraps the bank's open signal from WindowsController so that OnShop can open it.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BankManager> Bank;

            public Transitions(WindowsController window)
            {
                Bank = window.Window<BankManager>();
            }
        }
    }
}
