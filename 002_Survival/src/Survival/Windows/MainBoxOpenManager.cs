using Acme.Gui.Abstractions;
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
    /// the crate.
    /// </summary>
    public class MainBoxOpenManager : AbstractWindowManager, IOpen<Container>
    {
        private readonly UIMainBoxOpenView _view;
        private readonly OnBack _onBack;
        private readonly AddItem _addItem;
        private readonly DropContainerManager _containers;
        private Container _container;

        public MainBoxOpenManager(UIMainBoxOpenView view, OnBack onBack, AddItem addItem, DropContainerManager containers) : base(view)
        {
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

            foreach (var cell in container.ItemsToDrop.Cells)
            {
                if (cell.Thing != null)
                {
                    _addItem.Fire(cell.Thing.Uid.Uid, cell.Quantity);
                }
            }

            _containers.Destroy(container);
        }
    }
}
