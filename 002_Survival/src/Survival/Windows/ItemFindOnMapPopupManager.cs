using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Things.Models;

namespace Survival.Windows
{
    /// <summary>
    /// Tells where the item opened with is found on the map: its name, its "Find" text and its
    /// icon over its background; OK and close close it.
    /// </summary>
    public class ItemFindOnMapPopupManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly UIItemFindOnMapPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly Items _items;

        public ItemFindOnMapPopupManager(UIItemFindOnMapPopup view, OnBack onBack, LocalizationManager localization, Items items) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _items = items;
        }

        public void Open(string uid)
        {
            var item = _items.Get(uid);
            _view.Refresh(_localization.Get(uid, "Name"), _localization.Get(uid, "Find"));
            _view.SetIcon(item.Icon, item.BackgroundIcon);
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire);
        }
    }
}
