using System;
using Containers;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;

namespace Survival.Widgets
{
    /// <summary>
    /// Row of cells showing a storage (the HUD belt); a tap on cell i reports i.
    /// </summary>
    public class UIContainerDisplay : MonoBehaviour
    {
        public UIDragItemCell[] _cells;

        private IStorage _storage;

        public void Initialize(IStorage storage)
        {
            _storage = storage;
        }

        public void Listen(Action<int> onClick)
        {
            for (var i = 0; i < _cells.Length; i++)
            {
                _cells[i].Listen(i, (index, storage) => onClick(index), null, null, _storage);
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
            UIDragContainerDisplay.Refresh(_cells, _storage);
        }
    }
}
