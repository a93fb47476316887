using System;
using System.Linq;
using Containers.Controllers;
using Containers.Models;
using Things.Models;

namespace Survival.Controllers
{
    /// <summary>
    /// The inventory a station panel drags from: it is registered with the SelectionManager, and
    /// only the items the station accepts can be picked up from it.
    /// </summary>
    public class DragInventoryManagerExtendable
    {
        private readonly StackContainer _inventory;
        private readonly SelectionManager _selection;
        private Item[] _available = Array.Empty<Item>();
        private bool _listening;

        public DragInventoryManagerExtendable(StackContainer inventory, SelectionManager selection)
        {
            _inventory = inventory;
            _selection = selection;
        }

        public void SetAvailableItems(Item[] items)
        {
            _available = items ?? Array.Empty<Item>();
            if (!_listening)
            {
                _listening = true;
                _selection.Register(_inventory.Storage);
                _selection.Filter(CanPick);
            }

            Refresh();
        }

        /// <summary>Redraws the inventory after items left or came back.</summary>
        public void Refresh()
        {
            _inventory.Storage.Fire();
            _selection.Refresh();
        }

        private bool CanPick(Cell cell, int index, CellContainer container)
        {
            return container.Storage != _inventory.Storage || cell.Thing == null || _available.Contains(cell.Thing);
        }
    }
}
