/*
 * Shows the item and count of a container's main prize with the "again" text hidden. Both view
 * buttons close it.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;
using Things.Models;

namespace Survival.Windows
{
    /// <summary>
    /// Shows the main prize a crate gave.
    /// </summary>
    public class MainBoxPrizeOpenManager : AbstractWindowManager, IOpen<MainBoxPrizeOpenManager.PrizeForMainBox>, IPopUp
    {
        /// <summary>
        /// The prize item and how many were given. MainBoxOpenManager fills this before opening the
        /// window.
        /// </summary>
        public class PrizeForMainBox
        {
            public Item Item;
            public int Count;
        }

        private readonly UIMainBoxPrizeOpen _view;
        private readonly OnBack _onBack;

        public MainBoxPrizeOpenManager(UIMainBoxPrizeOpen view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public void Open(PrizeForMainBox prize)
        {
            _view.SetItem(prize.Item, prize.Count);
            _view.HideAgainText();
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire, _onBack.Fire);
        }
    }
}
