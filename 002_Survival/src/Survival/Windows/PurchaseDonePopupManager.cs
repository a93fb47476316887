using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using DefaultNamespace.ModernShop;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Confirms a purchase from the shop with what it gave: dublons in the money block, any other
    /// item with its name in the item block.
    /// </summary>
    public class PurchaseDonePopupManager : AbstractWindowManager, IOpen<ModernShopView.Thing>, IPopUp
    {
        private const string Dublon = "Dublon";

        private readonly PurchaseDonePopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        public PurchaseDonePopupManager(PurchaseDonePopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public void Open(ModernShopView.Thing thing)
        {
            var uid = thing.Item.Uid.Uid;
            _view.Set(thing.Item.Icon, thing.Quantity, uid == Dublon, _localization.Get(uid, "Name"));
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire, _onBack.Fire);
        }
    }
}
