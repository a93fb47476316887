/*
 * Totals the destructible, non-special items for the game over and clears items. ScoreQuantity
 * adds up such items in the inventory and in each "ChestNormal" station, counts what sits in the
 * backpack's first five filled cells, and saves the three numbers under one key. The Clear methods
 * empty the whole inventory, the belt plus the backpack beyond its first five cells, or every
 * chest's input storage.
 */
using System;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Containers.Models;
using Survival.Controllers;
using Survival.Models;
using UnityEngine;

namespace DefaultNamespace.Survival.GameOver
{
    public class ScoreItemsForGameOver
    {
        public const string SAVED_ITEMS_QUANTITY = "saved.items.quantity.for.game.over";

        readonly StackContainer _inventory;
        readonly IDataService _dataService;
        private readonly StationManager _stationManager;

        public ScoreItemsForGameOver(StackContainer inventory, IDataService dataService,
            StationManager stationManager)
        {
            this._inventory = inventory;
            this._dataService = dataService;
            this._stationManager = stationManager;
        }

        [Serializable]
        public class ItemsForGameOver
        {
            /// <summary>
            /// Serialized together and stored under SAVED_ITEMS_QUANTITY.
            /// </summary>
            public int InInventory, InChest, InInventory5Cells;
        }

        public void ScoreQuantity()
        {
            ItemsForGameOver itemsForGameOver = new ItemsForGameOver();

            // Null or empty cells are skipped; e.g. cells of 3 and 2 qualifying things give 5.
            itemsForGameOver.InInventory = _inventory.Storage.Cells
                .Where(t => t != null && t.Thing != null && t.Thing.IsDesctructable && !t.Thing.IsSpecial)
                .Sum(t => t.Quantity);
            itemsForGameOver.InChest = 0;

            // Chests are found by station id, and null entries are skipped.
            var chest = _stationManager.FindStations("ChestNormal");
            foreach (StationInstance c in chest)
            {
                if (c != null)
                {
                    itemsForGameOver.InChest += c.StorageInput.Cells
                        .Where(t => t != null && t.Thing != null && t.Thing.IsDesctructable && !t.Thing.IsSpecial)
                        .Sum(t => t.Quantity);
                }
            }

            itemsForGameOver.InInventory5Cells = GetItemsIn5Cells();

            _dataService.SetObject(SAVED_ITEMS_QUANTITY, itemsForGameOver);
            _dataService.Save();
        }

        private int GetItemsIn5Cells()
        {
            // Requires the inventory storage to be a SuperStorage with a "Backpack" container of
            // type Storage; a missing backpack leaves null and the call below then fails.
            var superStorage = (SuperStorage)_inventory.Storage;
            var backpack = superStorage.Containers.Find(x => x.Uid == "Backpack");
            var backpackExtended = (Storage)backpack;
            var result = backpackExtended.GetItemsQuantityInFirstFilledCells(5);

            return result;
        }

        public void ClearThingsInventory() => _inventory.Clear();
        public void ClearAllThingsInventory() => _inventory.ClearAll();

        /// <summary>
        /// The belt is emptied entirely, while the backpack keeps its first five cells.
        /// </summary>
        public void ClearAfter5CellsInventory()
        {
            var superStorage = (SuperStorage)_inventory.Storage;
            var belt = superStorage.Containers.Find(x => x.Uid == "Belt");
            belt.Clear(false);
            var backpack = superStorage.Containers.Find(x => x.Uid == "Backpack");
            var backpackExtended = (Storage)backpack;
            backpackExtended.ClearAfterCells(5);
        }

        public void ClearAllThingsChest()
        {
            var chest = _stationManager.FindStations("ChestNormal");

            foreach (StationInstance c in chest)
            {
                if (c != null)
                    c.StorageInput.Clear(false);
            }
        }
    }
}
