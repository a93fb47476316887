using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Advertising.Enums;
using Boxes;
using DefaultNamespace;
using DropContainers;
using DropContainers.Models;
using Dublons.Signals;
using Survival.Signals;
using Survival.Views.UIView;
using Things.Models;

namespace Survival.Windows
{
    /// <summary>
    /// Shows what a main crate holds. The first opening is free; each opening puts every item into
    /// the inventory and renews the contents, and the crate opens again for a video (Settings
    /// VideoOpens times, while one is ready), then for dublons by BoxSettings' Costs of the crate's
    /// name, one cost an opening (the last one repeats). A crate with a main prize (its last cell,
    /// ProbalityMainPrize percent likely) gives it only when the roll wins, and then shows it in the
    /// prize window. Closing an opened crate takes it away.
    /// </summary>
    public class MainBoxOpenManager : AbstractWindowManager, IOpen<Container>
    {
        [Serializable]
        public class Settings
        {
            /// <summary>How many openings after the free one a video buys.</summary>
            public int VideoOpens = 1;
        }

        private readonly UIMainBoxOpenView _view;
        private readonly OnBack _onBack;
        private readonly AddItem _addItem;
        private readonly DropContainerManager _containers;
        private readonly DropContainers.Resource.DropContainers _models;
        private readonly Items _items;
        private readonly BoxSettings _boxSettings;
        private readonly AdvertiseShow _advertise;
        private readonly DublonSignals _dublons;
        private readonly Settings _settings;
        private readonly OpenSignal<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox> _prize;
        private Container _container;
        private int _opens;

        public MainBoxOpenManager(UIMainBoxOpenView view, OnBack onBack, AddItem addItem, DropContainerManager containers,
            DropContainers.Resource.DropContainers models, Items items, BoxSettings boxSettings, AdvertiseShow advertise,
            DublonSignals dublons, Settings settings, WindowsController windows) : base(view)
        {
            _prize = windows.Window<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox>();
            _view = view;
            _onBack = onBack;
            _addItem = addItem;
            _containers = containers;
            _models = models;
            _items = items;
            _boxSettings = boxSettings;
            _advertise = advertise;
            _dublons = dublons;
            _settings = settings;
        }

        public void Open(Container container)
        {
            _container = container;
            _opens = 0;
            Refresh();
        }

        public override void Listen()
        {
            _view.ListenWindow(OnClose, OnOpen);
        }

        public override void Unlisten()
        {
            _view.UnlistenWindow();
            base.Unlisten();
        }

        private void Refresh()
        {
            _view.ClearPrizes();
            foreach (var cell in _container.ItemsToDrop.Cells)
            {
                if (cell.Thing != null)
                {
                    _view.AddPrizeForShow(cell.Thing, cell.Quantity);
                }
            }

            if (_opens == 0)
            {
                _view.SetCoinsButton(false, -1);
            }
            else if (ForVideo())
            {
                _view.SetCoinsButton(false);
            }
            else
            {
                _view.SetCoinsButton(true, Cost());
            }

            _view.ShowOpenButton(true);
        }

        private bool ForVideo()
        {
            return _opens <= _settings.VideoOpens && _advertise.IsVideoReady();
        }

        private int Cost()
        {
            var costs = _boxSettings.Get(_container.Name).Costs;
            var paid = Math.Max(0, _opens - 1 - _settings.VideoOpens);
            return costs[Math.Min(paid, costs.Length - 1)];
        }

        private void OnOpen()
        {
            if (_container == null)
            {
                return;
            }

            if (_opens == 0)
            {
                Give();
            }
            else if (ForVideo())
            {
                _advertise.ShowVideo("MainBox", result =>
                {
                    if (result == Result.Success)
                    {
                        Give();
                    }
                }, _container.Name);
            }
            else
            {
                _dublons.DublonSubtract.Fire(Cost(), Give, null, "box.open." + _container.Name);
            }
        }

        private void Give()
        {
            // A video may end after the window was closed.
            if (_container == null)
            {
                return;
            }

            var cells = _container.ItemsToDrop.Cells;
            var prize = _container.ProbalityMainPrize > 0 ? cells[cells.Length - 1] : null;
            foreach (var cell in cells)
            {
                if (cell.Thing != null && cell != prize)
                {
                    _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
                }
            }

            _opens++;
            Renew(prize != null ? prize.Thing : null);
            Refresh();
            if (prize != null && prize.Thing != null && UnityEngine.Random.Range(0, 100) < _container.ProbalityMainPrize)
            {
                _addItem.Fire(prize.Thing.Uid.Uid, prize.Quantity);
                _prize.Fire(new MainBoxPrizeOpenManager.PrizeForMainBox {Item = prize.Thing, Count = prize.Quantity});
            }
        }

        /// <summary>New contents rolled from the crate's model, the main prize again in the last cell.</summary>
        private void Renew(Item prize)
        {
            var fresh = new Container(_models.Get(_container.TypeDropContainers).Content.GetEntries(), _items, _container.Uid,
                _container.Icon, _container.Name, _container.TypeDropContainers, _container.IsOpenAnimation);
            if (prize != null)
            {
                fresh.AddItem(prize);
            }

            _container.ItemsToDrop = fresh.ItemsToDrop;
        }

        private void OnClose()
        {
            var container = _container;
            _container = null;
            _onBack.Fire();
            if (container != null && _opens > 0)
            {
                _containers.Destroy(container);
            }
        }
    }
}
