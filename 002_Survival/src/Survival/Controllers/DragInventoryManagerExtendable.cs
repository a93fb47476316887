using System;
using System.Linq;
using Acme.Gui.Interfaces;
using Containers.Controllers;
using Containers.Models;
using Survival.Widgets;
using Things.Models;
using UnityEngine;

namespace Survival.Controllers
{
    /// <summary>
    /// The inventory beside a station or a container in the backpack window (Uid "DragInventory"):
    /// the player's items, moved through the SelectionManager. While a station names the items it
    /// accepts, only those can be picked up from it.
    /// </summary>
    public class DragInventoryManagerExtendable : IBackpack
    {
        private readonly UIInventoryPanelExtendable _view;
        private readonly StackContainer _inventory;
        private readonly SelectionManager _selection;
        private readonly UIDragItem _dragItem;
        private Item[] _available;

        public DragInventoryManagerExtendable(UIInventoryPanelExtendable view, StackContainer inventory, SelectionManager selection, UIDragItem dragItem)
        {
            _view = view;
            _inventory = inventory;
            _selection = selection;
            _dragItem = dragItem;
        }

        public string Uid => "DragInventory";

        /// <summary>
        /// Only these items can be picked up from the inventory until the panel closes.
        /// </summary>
        public void SetAvailableItems(Item[] items)
        {
            _available = items ?? Array.Empty<Item>();
            Refresh();
        }

        public void Attach(Transform parent)
        {
            _view.SetInventory(_inventory.Storage);
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _selection.Register(_inventory.Storage);
            _selection.Filter(CanPick);
            _selection.Listen(_view.Refresh);
            _view.Listen(_selection.OnClick, OnDrag, null, null, _dragItem);
            Refresh();
        }

        public void Unlisten()
        {
            _selection.Deselect();
            _selection.Unfilter(CanPick);
            _selection.Unlisten(_view.Refresh);
            _selection.Unregister(_inventory.Storage);
            _view.Unlisten();
            _available = null;
        }

        /// <summary>Redraws the inventory after items left or came back.</summary>
        public void Refresh()
        {
            _inventory.Storage.Fire();
            _selection.Refresh();
        }

        private void OnDrag(int index, Containers.IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        private bool CanPick(Cell cell, int index, CellContainer container)
        {
            return _available == null || container.Storage != _inventory.Storage || cell.Thing == null || _available.Contains(cell.Thing);
        }
    }
}
