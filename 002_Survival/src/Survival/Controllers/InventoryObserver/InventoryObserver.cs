using System;
using System.Collections.Generic;
using System.Linq;
using Containers.Controllers;
using Containers.Models;
using Statistics.Signals;
using Survival.Signals;
using Things.Models;
using Zenject;

namespace Survival.Controllers.InventoryObserver
{
    /// <summary>
    /// The player's inventory side of the item signals: AddItem and AddItemGroup put items into
    /// the backpack and belt, each put announced by AddItemMessage and counted as the statistic
    /// "Take.&lt;item&gt;"; what finds no room is kept aside until AddBufferedItem.
    /// </summary>
    public class InventoryObserver : IInitializable, IDisposable
    {
        private readonly StackContainer _inventory;
        private readonly Items _items;
        private readonly AddItem _addItem;
        private readonly AddItemGroup _addItemGroup;
        private readonly AddBufferedItem _addBufferedItem;
        private readonly AddItemMessage _addItemMessage;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly List<Cell> _buffer = new List<Cell>();

        public InventoryObserver(StackContainer inventory, Items items, AddItem addItem, AddItemGroup addItemGroup,
            AddBufferedItem addBufferedItem, AddItemMessage addItemMessage, StatisticsAdd statisticsAdd)
        {
            _statisticsAdd = statisticsAdd;
            _inventory = inventory;
            _items = items;
            _addItem = addItem;
            _addItemGroup = addItemGroup;
            _addBufferedItem = addBufferedItem;
            _addItemMessage = addItemMessage;
        }

        public void Initialize()
        {
            _addItem.Listen(OnAddItem);
            _addItemGroup.Listen(OnAddItemGroup);
            _addBufferedItem.Listen(OnAddBufferedItem);
        }

        public void Dispose()
        {
            _addItem.Unlisten(OnAddItem);
            _addItemGroup.Unlisten(OnAddItemGroup);
            _addBufferedItem.Unlisten(OnAddBufferedItem);
        }

        private void OnAddItem(string uid, int count)
        {
            Add(new ThingType(uid), count);
        }

        /// <summary>
        /// The group goes in whole or not at all: OnSpaceEnough once it is in, BufferedAction once
        /// it is kept aside.
        /// </summary>
        private void OnAddItemGroup(Data data)
        {
            var cells = data.Cells.Where(c => c.Thing != null).ToArray();
            if (cells.All(c => _inventory.IsEnoughSpace(c.Thing.Uid, c.Quantity)))
            {
                foreach (var cell in cells)
                    Add(cell.Thing.Uid, cell.Quantity);
                data.OnSpaceEnough?.Invoke();
                return;
            }

            _buffer.AddRange(cells);
            data.BufferedAction?.Invoke();
        }

        private void OnAddBufferedItem()
        {
            var cells = _buffer.ToArray();
            _buffer.Clear();
            foreach (var cell in cells)
                Add(cell.Thing.Uid, cell.Quantity);
        }

        /// <summary>
        /// Puts what fits and keeps the rest aside.
        /// </summary>
        private void Add(ThingType thing, int count)
        {
            var fit = _inventory.GetFitAmount(thing, count);
            if (fit > 0 && _inventory.Put(thing, fit))
            {
                _addItemMessage.Fire(thing, fit);
                _statisticsAdd.Fire("Take." + thing.Uid, fit);
            }

            if (fit < count)
            {
                var rest = new Cell();
                rest.Put(_items.Get(thing), count - fit);
                _buffer.Add(rest);
            }
        }
    }
}
