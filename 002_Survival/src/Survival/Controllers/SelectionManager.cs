using System;
using System.Collections.Generic;
using System.Linq;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Things.Models;

namespace Survival.Controllers
{
    /// <summary>
    /// Moves items between the registered storages: a click selects a cell, a click or a drop on
    /// another cell puts the selected items there. Click filters may refuse a cell, and a put
    /// (cell being put, target index, target container); put filters may refuse a target (the
    /// target's cell, its index, its container).
    /// </summary>
    public class SelectionManager
    {
        private readonly Items _items;
        private readonly List<CellContainer> _containers = new List<CellContainer>();
        private readonly List<Func<Cell, int, CellContainer, bool>> _filters = new List<Func<Cell, int, CellContainer, bool>>();
        private readonly List<Func<Cell, int, CellContainer, bool>> _putFilters = new List<Func<Cell, int, CellContainer, bool>>();
        private Action _onChange;

        private CellContainer _selectedContainer;
        private int _selectedIndex = -1;

        public SelectionManager(Items items)
        {
            _items = items;
        }

        /// <summary>The selected cell, or null.</summary>
        public Cell Selected => _selectedContainer?.Storage.Cells[_selectedIndex];

        public void Filter(Func<Cell, int, CellContainer, bool> filter) => _filters.Add(filter);

        public void Unfilter(Func<Cell, int, CellContainer, bool> filter) => _filters.Remove(filter);

        public void PutFilter(Func<Cell, int, CellContainer, bool> filter) => _putFilters.Add(filter);

        public void PutUnfilter(Func<Cell, int, CellContainer, bool> filter) => _putFilters.Remove(filter);

        public void Listen(Action onChange) => _onChange += onChange;

        public void Unlisten(Action onChange) => _onChange -= onChange;

        public void Register(IStorage storage)
        {
            if (Find(storage) == null)
            {
                _containers.Add(new CellContainer(storage, _items));
            }
        }

        public void Unregister(IStorage storage)
        {
            var container = Find(storage);
            if (container == null)
            {
                return;
            }

            if (container == _selectedContainer)
            {
                Deselect();
            }

            _containers.Remove(container);
        }

        /// <summary>
        /// Selects the cell, deselects it on a second click, or puts the selected items into it.
        /// </summary>
        public void OnClick(int index, IStorage storage)
        {
            var container = Find(storage);
            if (container == null || index < 0 || index >= storage.Cells.Length)
            {
                return;
            }

            var cell = storage.Cells[index];
            if (_filters.Any(f => !f(cell, index, container)))
            {
                return;
            }

            if (_selectedContainer == null)
            {
                if (cell.Thing != null)
                {
                    Select(container, index);
                }
            }
            else if (_selectedContainer == container && _selectedIndex == index)
            {
                Deselect();
            }
            else
            {
                Put(index, container);
            }

            Refresh();
        }

        /// <summary>
        /// Drops the selected items on the cell; true when something moved.
        /// </summary>
        public bool OnDrag(int index, IStorage storage)
        {
            var container = Find(storage);
            if (container == null || _selectedContainer == null || index < 0 || index >= storage.Cells.Length)
            {
                return false;
            }

            var moved = Put(index, container);
            Refresh();
            return moved;
        }

        public void Refresh()
        {
            _onChange?.Invoke();
        }

        private bool Put(int index, CellContainer target)
        {
            var source = _selectedContainer.Storage.Cells[_selectedIndex];
            var sourceContainer = _selectedContainer;
            Deselect();

            if (source.Thing == null || _filters.Any(f => !f(source, index, target))
                || _putFilters.Any(f => !f(target.Storage.Cells[index], index, target)))
            {
                return false;
            }

            var moved = target.SwapOrCombine(index, source, sourceContainer);
            sourceContainer.Storage.Fire();
            return moved;
        }

        private void Select(CellContainer container, int index)
        {
            _selectedContainer = container;
            _selectedIndex = index;
            container.Select(index);
        }

        /// <summary>
        /// Forgets the selection, e.g. after the selected items were used up.
        /// </summary>
        public void Deselect()
        {
            if (_selectedContainer != null)
            {
                _selectedContainer.Deselect(_selectedIndex);
            }

            _selectedContainer = null;
            _selectedIndex = -1;
        }

        private CellContainer Find(IStorage storage)
        {
            return _containers.FirstOrDefault(c => c.Storage == storage);
        }
    }
}
