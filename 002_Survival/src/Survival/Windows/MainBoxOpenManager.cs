using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DropContainers;
using DropContainers.Models;
using Survival.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Shows what a main crate holds; opening it puts every item into the inventory and destroys
    /// the crate. A crate with a main prize (its last cell, ProbalityMainPrize percent likely) gives
    /// it only when the roll wins, and then shows it in the prize window.
    /// </summary>
    public class MainBoxOpenManager : AbstractWindowManager, IOpen<Container>
    {
        private readonly UIMainBoxOpenView _view;
        private readonly OnBack _onBack;
        private readonly AddItem _addItem;
        private readonly DropContainerManager _containers;
        private readonly OpenSignal<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox> _prize;
        private Container _container;

        public MainBoxOpenManager(UIMainBoxOpenView view, OnBack onBack, AddItem addItem, DropContainerManager containers,
            WindowsController windows) : base(view)
        {
            _prize = windows.Window<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox>();
            _view = view;
            _onBack = onBack;
            _addItem = addItem;
            _containers = containers;
        }

        public void Open(Container container)
        {
            _container = container;
            _view.ClearPrizes();
            foreach (var cell in container.ItemsToDrop.Cells)
            {
                if (cell.Thing != null)
                {
                    _view.AddPrizeForShow(cell.Thing, cell.Quantity);
                }
            }

            _view.SetCoinsButton(false);
            _view.ShowOpenButton(true);
        }

        public override void Listen()
        {
            _view.ListenWindow(_onBack.Fire, OnOpen);
        }

        public override void Unlisten()
        {
            _view.UnlistenWindow();
            base.Unlisten();
        }

        private void OnOpen()
        {
            var container = _container;
            _container = null;
            _onBack.Fire();
            if (container == null)
            {
                return;
            }

            var cells = container.ItemsToDrop.Cells;
            var prize = container.ProbalityMainPrize > 0 ? cells[cells.Length - 1] : null;
            foreach (var cell in cells)
            {
                if (cell.Thing != null && cell != prize)
                {
                    _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
                }
            }

            _containers.Destroy(container);
            if (prize != null && prize.Thing != null && UnityEngine.Random.Range(0, 100) < container.ProbalityMainPrize)
            {
                _addItem.Fire(prize.Thing.Uid.Uid, prize.Quantity);
                _prize.Fire(new MainBoxPrizeOpenManager.PrizeForMainBox {Item = prize.Thing, Count = prize.Quantity});
            }
        }
    }
}
