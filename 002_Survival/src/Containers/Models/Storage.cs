/*
 * Implements an optionally resizable array of Cell objects with selection lookup, search by item
 * type, clearing rules and a change-listener list. Its clearing and counting helpers treat only
 * destructible, non-special items as removable. Registered listeners run only when Fire is called,
 * and this class never calls Fire itself. StorageJson is a separate serializable record of an id
 * and its cell data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Things.Models;
using Zenject;

namespace Containers.Models
{
    [Serializable]
    public class Storage : IStorage
    {
        [Serializable]
        public class Settings
        {
            public string Uid;
            public int Size;
            public bool Resizable;
        }

        public string Uid { get; private set; }
        public bool Resizable { get; private set; }

        private readonly string _saveKey;
        public Cell[] Cells { get; private set; }

        /// <summary>
        /// Linear scan that returns the first selected cell, or null; any later selected cell is
        /// not seen.
        /// </summary>
        public Cell Selected
        {
            get
            {
                for (int i = 0, length = Cells.Length; i < length; i++)
                {
                    if (Cells[i].Selected)
                    {
                        return Cells[i];
                    }
                }

                return null;
            }
        }

        private readonly List<Action> _listeners = new List<Action>();

        public Storage(Settings settings)
        {
            Uid = settings.Uid;
            Resizable = settings.Resizable;
            _saveKey = "Container[" + settings.Uid + "].DataRaft";

            Cells = new Cell[settings.Size];
            for (int i = 0, length = settings.Size; i < length; i++)
            {
                Cells[i] = new Cell();
            }
        }

        public int Length
        {
            get { return Cells.Length; }
        }

        /// <summary>
        /// Growing keeps the existing Cell objects at their indices and appends fresh ones; for
        /// example, going from 4 to 6 adds two empty cells. Shrinking drops the cells past the new
        /// length along with whatever they hold. An array read from Cells before the call is no
        /// longer the current one afterwards.
        /// </summary>
        public void Resize(int size)
        {
            if (size >= Cells.Length)
            {
                // A new cell is created for every index, then CopyTo overwrites the first
                // old-length slots with the existing references.
                var newContainerCells = new Cell[size];
                for (var i = 0; i < size; i++)
                {
                    newContainerCells[i] = new Cell();
                }

                Cells.CopyTo(newContainerCells, 0);
                Cells = newContainerCells;
            }
            else
            {
                var newCells = new Cell[size];
                for (var i = 0; i < size; i++)
                {
                    newCells[i] = Cells[i];
                }

                Cells = newCells;
            }
        }

        public void ResizeOnDelta(int delta)
        {
            Resize(Cells.Length + delta);
        }

        public Cell Find(ThingType kind)
        {
            for (int i = 0, length = Cells.Length; i < length; i++)
            {
                if (Cells[i].Thing != null && Cells[i].Thing.Uid == kind)
                {
                    return Cells[i];
                }
            }

            return null;
        }

        /// <summary>
        /// A soft clear skips empty cells and cells whose item is non-destructible or special;
        /// hardReset resets every cell.
        /// </summary>
        public void Clear(bool hardReset = false)
        {
            for (int i = 0, length = Cells.Length; i < length; i++)
            {
                if (!hardReset)
                {
                    if (Cells[i].Thing == null)
                    {
                        continue;
                    }

                    if (!Cells[i].Thing.IsDesctructable || Cells[i].Thing.IsSpecial && !hardReset)
                    {
                        continue;
                    }
                }

                Cells[i].Reset();
            }
        }
        
        /// <summary>
        /// Keeps the first `after` destructible, non-special items in array order and resets the
        /// later ones. For example, after = 2 with five such cells resets the third to fifth, and
        /// other cells are left untouched.
        /// </summary>
        public void ClearAfterCells(int after)
        {
            int clearedCellCount = 0;
            for (int i = 0; i < Cells.Length; i++)
            {
                if (Cells[i].Thing == null)
                {
                    continue;
                }

                if (Cells[i].Thing.IsDesctructable && !Cells[i].Thing.IsSpecial)
                {
                    clearedCellCount++;
                    if (clearedCellCount <= after)
                    {
                        continue;
                    }

                    Cells[i].Reset();
                }
            }
        }

        /// <summary>
        /// Sums the quantities of the first amountCells cells that hold destructible, non-special
        /// items; for example, amountCells = 2 over quantities 5, 3 and 7 gives 8.
        /// </summary>
        public int GetItemsQuantityInFirstFilledCells(int amountCells)
        {
            int index = 0;
            int sum = 0;
            for (int i = 0; i < Cells.Length; i++)
            {
                if (Cells[i].Thing == null)
                {
                }
                else if ((!Cells[i].Thing.IsDesctructable) || Cells[i].Thing.IsSpecial)
                {
                }
                else if (index++ < amountCells)
                {
                    sum += Cells[i].Quantity;
                }
            }

            return sum;
        }

        /// <summary>
        /// A delegate that is already registered is not added a second time.
        /// </summary>
        public void Listen(Action callback)
        {
            if (!_listeners.Contains(callback))
            {
                _listeners.Add(callback);
            }
        }

        public void Unlisten(Action callback)
        {
            if (_listeners.Contains(callback))
            {
                _listeners.Remove(callback);
            }
        }

        /// <summary>
        /// A listener that changes the list during the loop makes the enumerator throw
        /// InvalidOperationException. The exception is logged, and the remaining listeners are
        /// skipped.
        /// </summary>
        public void Fire()
        {
            try
            {
                foreach (var listener in _listeners)
                {
                    listener();
                }
            }
            catch (InvalidOperationException ex)
            {
                Debug.LogError("Error in Storage.Fire " + ex.Message);
            }
        }
    }

    [Serializable]
    public class StorageJson
    {
        public string U; //SaveFileId
        public CellData[] C; //cells

        /// <summary>
        /// Entries of C start as null until they are filled.
        /// </summary>
        public StorageJson(string uid, int length)
        {
            U = uid;
            C = new CellData[length];
        }
    }
}
