/*
 * Treats a storage as one pool addressed by item type rather than by index. Put tops up partly
 * filled stacks of the same item first, then fills empty cells. Before changing anything, it runs
 * IsEnoughSpace, which simulates the same two passes without mutation. GetFitAmount uses the same
 * passes to report how much of a count would fit. Counting, removal, selection, recipe checks and
 * lookups scan Cells in order.
 */
using System;
using System.Linq;
using Containers.Models;
using Things.Models;
using UnityEngine;
using Zenject;
using Enums = Things.Enums;

namespace Containers.Controllers {
    public class StackContainer : AbstractContainer {
        [Inject]
        public StackContainer(IStorage storage, Items database) : base(storage, database) {
        }

        // Put new item
        public bool Put(ThingType value, int count = 1) {
            if (value.Is(Item.None) || count < 1)
                return false;
            
            var item = _database.Get(value);
            if (item == null) {
                Debug.Log("[StackContainer] pick: " + value.Uid);
                return false;
            }
            // The dry run must pass before any cell is touched, so the top-ups below are never
            // left half-done by a later shortage.
            if (!IsEnoughSpace(value, count))
                return false;
            // A missing database item is logged and rejected above.
            var stackSize = item.StackSize;
            // Stack if it stackable
            if (item.Stackable) {
                foreach (var cell in Storage.Cells) {
                    // Example: stack size 10, cells [7 wood, empty], put 5 wood. The first cell
                    // takes 3 (count becomes 2), then the empty cell receives the remaining 2.
                    if (cell.Quantity < stackSize && cell.Contains(value)) {
                        if (cell.Quantity + count <= stackSize) {
                            cell.Add(count);
                            Storage.Fire();
                            return true;
                        }

                        // The top-up is committed here; the space check above ensures the rest
                        // fits.
                        var available = stackSize - cell.Quantity;
                        cell.Add(available);
                        count -= available;
                    }
                }
            }

            // Search for an empty cell
            foreach (var cell in Storage.Cells) {
                if (cell.IsEmpty()) {
                    // A count larger than the stack size spreads over several empty cells. For
                    // example, 25 with a cap of 10 fills cells with 10, 10 and 5.
                    if (count <= stackSize) {
                        cell.Put(item, count);
                        Storage.Fire();
                        return true;
                    } else {
                        count -= stackSize;
                        cell.Put(item, stackSize);
                    }
                }
            }

            // Not reached once IsEnoughSpace has passed, since both run the same passes over the
            // same cells.
            return false;
        }
        
        /// <summary>
        /// Example: cap 10, cells [9, empty], count 12. The top-up absorbs 1, leaving 11. The empty
        /// cell holds at most 10, leaving 1 with no cells left, so the result is false.
        /// </summary>
        public bool IsEnoughSpace(ThingType value, int count = 1) {
            if (value.Is(Item.None) || count < 1) return false;
            var item = _database.Get(value);
            if (item == null) {
                Debug.Log("[StackContainer] pick: " + value.Uid);
                return false;
            }
            var stackSize = item.StackSize;
            // Stack if it stackable
            if (item.Stackable) {
                foreach (var cell in Storage.Cells) {
                    if (cell.Quantity < stackSize && cell.Contains(value)) {
                        if (cell.Quantity + count <= stackSize) {
                            return true;
                        }

                        var available = stackSize - cell.Quantity;
                        count -= available;
                    }
                }
            }

            // Search for an empty cell
            foreach (var cell in Storage.Cells) {
                if (cell.IsEmpty()) {
                    if (count <= stackSize) {
                        return true;
                    } else {
                        count -= stackSize;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns count when everything fits, otherwise count minus the leftover. Example: cap 10,
        /// cells [9, empty], count 25. The top-up leaves 24, the empty cell leaves 14, so the
        /// result is 25 - 14 = 11.
        /// </summary>
        public int GetFitAmount(ThingType value, int count) {
            var origin = count;
            var item = _database.Get(value);
            
            var stackSize = item.StackSize;
            // Stack if it stackable
            if (item.Stackable) {
                foreach (var cell in Storage.Cells) {
                    if (cell.Quantity < stackSize && cell.Contains(value)) {
                        if (count < stackSize - cell.Quantity) {
                            return origin;
                        }

                        var available = stackSize - cell.Quantity;
                        count -= available;
                    }
                }
            }

            // Search for an empty cell
            foreach (var cell in Storage.Cells) {
                if (cell.IsEmpty()) {
                    if (count <= stackSize) {
                        return origin;
                    } else {
                        count -= stackSize;
                    }
                }
            }

            return origin - count;
        }
        
        /// <summary>
        /// Returns the item in the first non-empty cell, or null when all cells are empty.
        /// </summary>
        public Item Head() {
            return Storage.Cells.Where(t => !t.IsEmpty()).Select(t => t.Thing).FirstOrDefault();
        }

        // Select cell with premanent item
        public void Select(ThingType value) {
            // Selects every cell holding value and deselects the rest. For None, or when no cell
            // holds the value, it throws and does not fire.
            bool available = false;

            if (!value.Is(Item.None)) {
                foreach (Cell cell in Storage.Cells) {
                    if (cell.Contains(value)) {
                        cell.Selected = true;
                        available = true;
                    } else {
                        cell.Selected = false;
                    }
                }
            }

            if (!available)
                throw new Exception(string.Format("No item of \"{0}\" kind in inventory!", value));

            Storage.Fire();
        }

        // Count items
        public int Count(ThingType value) {
            return !value.Is(Item.None) ? Storage.Cells.Where(t => t.Contains(value)).Sum(t => t.Quantity) : 0;
        }
        
        public int Count(string Uid) {
            // Null, empty or None uids count as 0.
            if (string.IsNullOrEmpty(Uid) || Uid == Item.None.Uid) return 0;
            return Storage.Cells.Where(t => t.Contains(Uid)).Sum(t => t.Quantity);
        }

        // Remove thing
        public bool Remove(ThingType value) {
            if (value.Is(Item.None)) return false;

            // Takes one unit from the first cell holding the value.
            foreach (Cell cell in Storage.Cells) {
                if (cell.Contains(value)) {
                    cell.Remove(1);
                    Storage.Fire();
                    return true;
                }
            }
            return false;
        }

        // Remove things
        public bool Remove(ThingType value, int count) {
            // Checking the total first means the loop below can drain cells in order. Example:
            // cells [3, 5], remove 6. The first cell gives 3, then the second cell's 5 covers the
            // remaining 3.
            if (value.Is(Item.None) || Count(value) < count)
                return false;

            foreach (Cell cell in Storage.Cells) {
                if (cell.Contains(value)) {
                    int quantity = cell.Quantity;
                    if (quantity >= count) {
                        cell.Remove(count);
                        Storage.Fire();
                        return true;
                    }
                    cell.Remove(quantity);
                    count -= quantity;
                }
            }
            Deselect();

            return true;
        }

        /// <summary>
        /// Every ingredient needs its full amount. A recipe with no ingredients passes.
        /// </summary>
        public bool IsEnoughResourcesForRecipe(Recipe recipe) {
            for (var i = 0; i < recipe.Ingredients.Length; i++) {
                if (Count(recipe.Ingredients[i].Thing) < recipe.Ingredients[i].Amount)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Matches on the item's uid string. Returns -1 when no cell holds it.
        /// </summary>
        public int GetFirstIndex(string item) {
            var cellsArray = Storage.Cells;
            var cell = cellsArray.FirstOrDefault(x => x.Thing != null && x.Thing.Uid.Uid == item);
            return cell != null ? Array.IndexOf(cellsArray, cell) : -1;
        }
        
        /// <summary>
        /// Returns the index of the first cell whose item has the given use, or -1.
        /// </summary>
        public int GetFirstIndex(Enums.ThingUse thingUse) {
            var cell = Storage.Cells.FirstOrDefault(x => x.Thing != null && x.Thing.Use == thingUse);
            return cell != null ? Array.IndexOf(Storage.Cells, cell) : -1;
        }
        
        public Item GetFirstItem(Enums.ThingUse thingUse) {
            var cell = Storage.Cells.FirstOrDefault(x => x.Thing != null && x.Thing.Use == thingUse);
            return cell?.Thing;
        }
    }
}
