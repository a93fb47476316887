/*
 * Asks the player to confirm a purchase worth Data.Value. Yes closes the popup before running
 * Data.OnYes, and no only closes it.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Offers a purchase for Data.Value; yes closes the popup and runs Data.OnYes.
    /// </summary>
    public class ItemsPurchasePopupManager : AbstractWindowManager, IOpen<ItemsPurchasePopupManager.Data>, IPopUp
    {
        /// <summary>
        /// OnYes may be null. Value is only passed to the view for display.
        /// </summary>
        public class Data
        {
            public Action OnYes;
            public int Value;
        }

        private readonly UIItemsPurchasePopup _view;
        private readonly OnBack _onBack;
        private Data _data;

        public ItemsPurchasePopupManager(UIItemsPurchasePopup view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public void Open(Data value)
        {
            _data = value;
            _view.Refresh(value.Value);
        }

        public override void Listen()
        {
            _view.Listen(OnYes, _onBack.Fire);
        }

        private void OnYes()
        {
            // Read into a local before closing. Missing data or a null OnYes just closes the
            // popup.
            var data = _data;
            _onBack.Fire();
            data?.OnYes?.Invoke();
        }
    }
}
