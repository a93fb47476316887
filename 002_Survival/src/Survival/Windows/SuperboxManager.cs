using System;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace.ModernShop;
using DropContainers;
using Dublons.Signals;
using Survival.Signals;
using Survival.Views;
using Things.Models;
using Zenject;
using ItemWithQuantity = DropContainers.Resource.DropContainers.ItemWithQuantity;

namespace Survival.Windows
{
    /// <summary>
    /// The super box: its prizes are the "Superbox" drop container's items; one of them, rolled by
    /// their chances, is won on the roulette of SuperboxReceivePrizeManager. A hooked Superbox
    /// pickable (Settings.Pickable) opens it as a chest; Free, Go and Open open it as they are,
    /// the dublon button for Settings.Cost dublons.
    /// </summary>
    public class SuperboxManager : AbstractWindowManager, IOpen<SuperboxManager.TypeSuperbox>, IPopUp, IInitializable, IDisposable
    {
        public enum TypeSuperbox
        {
            Free,
            Go,
            Chest,
            Dublon
        }

        [Serializable]
        public class Settings
        {
            /// <summary>The special pickable that is a super box chest.</summary>
            public string Pickable = "Superbox";
            public int Cost = 30;
        }

        private readonly SuperboxWindow _view;
        private readonly OnBack _onBack;
        private readonly DropContainers.Resource.DropContainers _models;
        private readonly Items _items;
        private readonly AddSpecialItem _addSpecialItem;
        private readonly DublonSignals _dublons;
        private readonly Settings _settings;
        private readonly OpenSignal<SuperboxManager, TypeSuperbox> _open;
        private readonly OpenSignal<SuperboxReceivePrizeManager, ItemWithQuantity> _receive;

        public SuperboxManager(SuperboxWindow view, OnBack onBack, DropContainers.Resource.DropContainers models, Items items,
            AddSpecialItem addSpecialItem, DublonSignals dublons, Settings settings, WindowsController windows) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _models = models;
            _items = items;
            _addSpecialItem = addSpecialItem;
            _dublons = dublons;
            _settings = settings;
            _open = windows.Window<SuperboxManager, TypeSuperbox>();
            _receive = windows.Window<SuperboxReceivePrizeManager, ItemWithQuantity>();
        }

        public void Initialize()
        {
            _addSpecialItem.Listen(OnSpecialItem);
        }

        public void Dispose()
        {
            _addSpecialItem.Unlisten(OnSpecialItem);
        }

        public void Open(TypeSuperbox type)
        {
            _view.SetWindowByType(type);
            _view.Refresh(_models.GetAllPrizes(TypeDropContainers.Superbox)
                .Select(prize => new ModernShopView.Thing {Item = _items.Get(prize.Item), Quantity = prize.Quantity}).ToArray());
            _view.ShowOpenButton(type, true, null);
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire, Roll, Roll, Roll, OnDublon);
        }

        private void OnSpecialItem(string uid)
        {
            // No first-commit line opens the super box: a hooked Superbox pickable is its chest, as
            // DublonStatic is the dublon chest's.
            if (uid == _settings.Pickable)
            {
                _open.Fire(TypeSuperbox.Chest);
            }
        }

        private void OnDublon()
        {
            _dublons.DublonSubtract.Fire(_settings.Cost, Roll, null, "superbox.open");
        }

        private void Roll()
        {
            _onBack.Fire();
            _receive.Fire(_models.GetRandomPizeFromContainer(TypeDropContainers.Superbox));
        }
    }
}
