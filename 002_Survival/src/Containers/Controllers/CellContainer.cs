/*
 * Edits an IStorage's cells by index. The Storage and _database members come from
 * AbstractContainer. Each mutating method validates the index with Check, changes the cell, then
 * calls Storage.Fire(). A rejected call returns false without firing. SwapOrCombine moves a
 * dragged cell into a target slot. It merges matching stackable items up to a cap, or swaps
 * different items. When the incoming stack is larger than the slot allows, it places part of it
 * and moves the displaced item elsewhere in the given container, undoing everything if there is no
 * room.
 */
using System.Linq;
using UnityEngine;
using Containers.Models;
using Things.Models;
using Zenject;

namespace Containers.Controllers {
    public class CellContainer : AbstractContainer {
        [Inject]
        public CellContainer(IStorage storage, Items database) : base(storage, database) {
        }

        // Put a thing(s) at given index
        public bool Put(int index, ThingType thing, int count = 1) {
            // Rejects an index outside the storage, the None item, and a count below 1.
            if (!Check(index) || thing == Item.None || count < 1) return false;
            Cell current = Storage.Cells[index];
            // An occupied cell can only receive more of the same thing.
            if (!current.IsEmpty() && !current.Thing.Is(thing)) return false;
            Item item = _database.Get(thing);
            if (item.Stackable) {
                // There is no partial put. For example, with a stack size of 10, a quantity of 8
                // and a count of 3, the total is 11, so the call fails and nothing changes.
                if (current.Quantity + count > item.StackSize) {
                    return false;
                }
            } else {
                // A non-stackable item goes only into an empty cell, one at a time.
                if (!current.IsEmpty() || count != 1) return false;
            }

            current.Put(item, count);
            Storage.Fire();
            return true;
        }

        /// <summary>
        /// Returns the lowest empty index, or -1 when every cell is occupied.
        /// </summary>
        public int FindFirstEmpty() {
            int length = Storage.Cells.Length;
            int result = -1;
            for (int i = 0; i < length; ++i) {
                if (Storage.Cells[i].IsEmpty()) {
                    result = i;
                    break;
                }
            }
            return result;
        }

        // Remove thing(s) at given index
        public bool Remove(int index, ThingType thing, int count = 1) {
            if (!Check(index) || thing == Item.None || count < 1)
                return false;
            Cell source = Storage.Cells[index];
            if (source.IsEmpty() || !source.Thing.Is(thing))
                return false;
            source.Remove(count);
            Storage.Fire();
            return true;
        }

        // Swap cells with other cell
        public bool Swap(int a, Cell other) {
            if (!Check(a)) return false;
            // Swapping a cell with itself is rejected and does not fire.
            if (Storage.Cells[a] == other) return false;
            Storage.Cells[a].Swap(other);
            Storage.Fire();
            return true;
        }

        public bool SwapOrCombine(int a, Cell other, CellContainer container) {
            if (!Check(a)) return false;
            var sourceCell = Storage.Cells[a];
            if (sourceCell == other) return false;
            if (sourceCell.Thing != null && other.Thing != null && other.Thing.Stackable) {
                if (other.Thing.Is(sourceCell.Thing.Uid)) {
                    //same items
                    var stackSize = sourceCell.StackSize == int.MaxValue
                        ? Mathf.Min(sourceCell.StackSize, sourceCell.Thing.StackSize)
                        : sourceCell.StackSize;
                    // The cap is the cell's StackSize, unless that is int.MaxValue, in which case
                    // the item's StackSize is used. Example: cap 20, source holds 15, other holds
                    // 8. The total is 23, so 23 > 20 and the partial branch moves min(5, 8) = 5,
                    // leaving 3 in other.
                    if (other.Quantity + sourceCell.Quantity <= stackSize) {
                        //full put
                        sourceCell.Add(other.Quantity);
                        other.Reset();
                    } else {
                        //partial put
                        var available = Mathf.Min(stackSize - sourceCell.Quantity, other.Quantity);
                        if (available > 0) {
                            sourceCell.Add(available);
                            other.Remove(available);
                        }
                    }
                } else {
                    //different items, swap if stack is less than stackSite
                    if (other.Quantity <= sourceCell.StackSize) {
                        Storage.Cells[a].Swap(other);
                    } else {
                        // Saves the source's thing, quantity and durability, so they can be moved
                        // to another cell or restored on failure.
                        var thing = sourceCell.Thing;
                        var thingQuantity = sourceCell.Quantity;
                        var thingDurability = sourceCell.Durability;
                        // The source takes the incoming thing at its own cell capacity. The excess
                        // stays in other.
                        sourceCell.Set(other.Thing, sourceCell.StackSize);
                        other.Remove(sourceCell.StackSize);
                        //пробуем положить в другие ячейки туда же
                        var isAddToOtherCells = false;
                        // First tries to stack the displaced thing onto a cell in container that
                        // already holds it, capped by both the cell's and the item's stack size.
                        // ToArray takes a snapshot before any Put runs.
                        foreach (var c in container.Storage.Cells.Where(c => c.Thing == thing).ToArray()) {
                            var maxStack = Mathf.Min(c.StackSize, c.Thing.StackSize);
                            if (c.Quantity + thingQuantity <= maxStack) {
                                c.Put(thing, thingQuantity);
                                isAddToOtherCells = true;
                                break;
                            }
                        }

                        // If no stack can take it, the displaced thing needs a free slot in
                        // container; without one the changes made above are undone and the method
                        // returns false.
                        if (!isAddToOtherCells) {
                            var freeSlotIndex = container.Full() ? -1 : container.FindFirstEmpty();
                            if (freeSlotIndex == -1) {
                                other.Add(sourceCell.StackSize);
                                sourceCell.Set(thing, thingQuantity, thingDurability);
                                return false;
                            }
                            container.Storage.Cells[freeSlotIndex].Put(thing, thingQuantity);
                        }
                    }
                }
            } else if(other.Thing != null) {
                //different items, swap if stack is less than stackSite
                var stackSize = Mathf.Min(sourceCell.StackSize, other.Thing.StackSize);
                // Here stackSize is the smaller of the cell cap and the item cap. Example: cell
                // cap 5 and 8 incoming of an item capped at 10 gives stackSize 5. Because 8 > 5, 5
                // go into the source and 3 stay in other.
                if (other.Quantity <= stackSize) {
                    Storage.Cells[a].Swap(other);
                } //если в одном есть вещи
                else {
                    sourceCell.Put(other.Thing, stackSize);
                    other.Remove(stackSize);
                }
            }
            else
            {
                // When the dragged cell is empty, nothing happens and no event fires.
                return false;
            }

            Storage.Fire();
            return true;
        }

        // Select cell
        public void Select(int index) {
            if (Check(index)) {
                Storage.Cells[index].Selected = true;
                Storage.Fire();
            }
        }

        // Unselect cell
        public void Deselect(int index) {
            if (Check(index)) {
                Storage.Cells[index].Selected = false;
                Storage.Fire();
            }
        }

        // Check index out of bounds
        private bool Check(int index) {
            // Valid indices run from 0 to Storage.Length - 1.
            return index > -1 && index < Storage.Length;
        }
    }
}
