using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using DefaultNamespace.ModernShop;
using Survival.Views.UIView;
using Survival.Windows.Panels;

namespace Survival.Windows
{
    /// <summary>
    /// The bank (opened from the status bar's bank buttons): the shop's offers in the main slot
    /// and the status bar in the top one.
    /// </summary>
    public class BankManager : AbstractWindowManager
    {
        private readonly UIBankView _view;
        private readonly ModernShopPanelManager _shop;
        private readonly HealthManager _health;
        private readonly OnBack _onBack;

        public BankManager(UIBankView view, ModernShopPanelManager shop, HealthManager health, OnBack onBack) : base(view)
        {
            _view = view;
            _shop = shop;
            _health = health;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire);
            _view.AttachTop(_health);
            _view.AttachMain(_shop);
            _shop.Listen();
        }

        public override void Unlisten()
        {
            _shop.Unlisten();
            _view.DetachPanel(_shop);
            _view.DettachTop(_health);
            _health.Detach();
            base.Unlisten();
        }
    }
}
