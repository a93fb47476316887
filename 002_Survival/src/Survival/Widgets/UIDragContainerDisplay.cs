using System;
using System.Collections.Generic;
using Containers;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;

namespace Survival.Widgets
{
    /// <summary>
    /// Grid of drag cells showing a storage: cell i shows storage cell i. Cells placed in the grid
    /// are used first; more are cloned from the prefab (or the first cell) as the storage needs.
    /// </summary>
    public class UIDragContainerDisplay : MonoBehaviour
    {
        [SerializeField] private UIDragItemCell _cellPrefab;
        [SerializeField] private List<UIDragItemCell> _cells = new List<UIDragItemCell>();

        private IStorage _storage;

        public List<UIDragItemCell> Cells => _cells;

        public void Initialize(IStorage storage)
        {
            Initialize(storage, storage.Length);
        }

        /// <summary>
        /// Shows the first count cells of the storage.
        /// </summary>
        public void Initialize(IStorage storage, int count)
        {
            _storage = storage;
            _cells.RemoveAll(cell => cell == null);
            var prefab = _cellPrefab != null ? _cellPrefab : _cells.Count > 0 ? _cells[0] : null;
            while (_cells.Count < count && prefab != null)
            {
                _cells.Add(Instantiate(prefab, transform));
            }

            for (var i = 0; i < _cells.Count; i++)
            {
                _cells[i].gameObject.SetActive(i < count);
            }

            if (_cells.Count > count)
            {
                _cells.RemoveRange(count, _cells.Count - count);
            }
        }

        /// <summary>
        /// Appends a cell placed elsewhere; it shows the storage cell after the ones shown.
        /// </summary>
        public void AddCell(UIDragItemCell cell)
        {
            _cells.Add(cell);
        }

        public void Listen(Action<int, IStorage> onClick, Action<int, IStorage> onDrag, UIDragItem dragItem)
        {
            for (var i = 0; i < _cells.Count; i++)
            {
                _cells[i].Listen(i, onClick, onDrag, dragItem, _storage);
            }
        }

        public void Unlisten()
        {
            foreach (var cell in _cells)
            {
                cell.Unlisten();
            }
        }

        public void Refresh()
        {
            Refresh(_cells, _storage);
        }

        /// <summary>
        /// Cell i shows storage cell i: its item and selection, or nothing.
        /// </summary>
        internal static void Refresh(IList<UIDragItemCell> cells, IStorage storage)
        {
            if (storage == null)
            {
                return;
            }

            for (var i = 0; i < cells.Count && i < storage.Cells.Length; i++)
            {
                var cell = storage.Cells[i];
                if (cell.Thing == null)
                {
                    cells[i].Clear();
                    continue;
                }

                cells[i].Set(cell);
                if (cell.Selected)
                {
                    cells[i].Select();
                }
                else
                {
                    cells[i].Deselect();
                }
            }
        }
    }
}
