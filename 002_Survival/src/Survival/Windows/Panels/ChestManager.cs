/*
 * Runs the chest panel for whichever station StationManager marks as current. Attach binds the
 * view to that station's input storage, so it must come before Listen, which registers the storage
 * with the shared SelectionManager and wires the buttons. Put-all and get-all move items between
 * the chest and the "Backpack" storage. The extend buttons grow the chest to the next size in the
 * settings, paid in dublons or by a successful video.
 */
using System.Linq;
using Acme.Gui.Interfaces;
using Advertising.Enums;
using Containers;
using Containers.Controllers;
using DefaultNamespace;
using Dublons.Signals;
using Survival.Controllers;
using Survival.Drag;
using Survival.Views.UIPanels;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// Panel of a chest (station kind "Chest") beside the inventory: its "Input" storage, items
    /// moved through the SelectionManager, put-all from the backpack and get-all back into it, and
    /// more cells for dublons or a video (the "Chest" sizes of the extension settings).
    /// </summary>
    public class ChestManager : IBackpack
    {
        private const string Backpack = "Backpack";
        private const string Chest = "Chest";

        private readonly UIChestPanelExtendable _view;
        private readonly StationManager _stationManager;
        private readonly ContainersFactory _containers;
        private readonly SelectionManager _selection;
        private readonly UIDragItem _dragItem;
        private readonly ExtendableBackpackSettings _settings;
        private readonly DublonSignals _dublons;
        private readonly AdvertiseShow _advertise;
        private IStorage _chest;

        public ChestManager(UIChestPanelExtendable view, StationManager stationManager, ContainersFactory containers, SelectionManager selection,
            UIDragItem dragItem, ExtendableBackpackSettings settings, DublonSignals dublons, AdvertiseShow advertise)
        {
            _view = view;
            _stationManager = stationManager;
            _containers = containers;
            _selection = selection;
            _dragItem = dragItem;
            _settings = settings;
            _dublons = dublons;
            _advertise = advertise;
        }

        public string Uid => Chest;

        public void Attach(Transform parent)
        {
            // Read on every Attach, so the panel follows the current station. Unlisten later
            // unregisters this same storage.
            _chest = _stationManager.Current.StorageInput;
            _view.SetInventory(_chest);
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // Registration lets clicks and drags handled by the selection reach the chest cells.
            // Unlisten undoes it in reverse order.
            _selection.Register(_chest);
            _selection.Listen(Refresh);
            _view.Listen(_selection.OnClick, OnDrag, OnBuy, OnBuyVideo, _dragItem, OnPut, OnGet);
            Refresh();
        }

        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _selection.Unregister(_chest);
            _view.Unlisten();
        }

        private void OnDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        private void OnPut()
        {
            Move(_containers.Storages[Backpack], _chest);
        }

        private void OnGet()
        {
            Move(_chest, _containers.Storages[Backpack]);
        }

        /// <summary>
        /// Moves what fits: stacks onto the same items first, then into empty cells; a worn item
        /// keeps its durability.
        /// </summary>
        private void Move(IStorage from, IStorage to)
        {
            _selection.Deselect();
            foreach (var cell in from.Cells.Where(c => c.Thing != null))
            {
                // An unstackable item moves whole, durability included, into the first empty cell.
                // If there is no empty cell, it stays in the source.
                if (!cell.Thing.Stackable)
                {
                    var empty = to.Cells.FirstOrDefault(c => c.IsEmpty());
                    if (empty != null)
                    {
                        empty.Set(cell.Thing, cell.Quantity, cell.Durability);
                        cell.Reset();
                    }

                    continue;
                }

                // Cells that already hold the item come before empty ones, because OrderBy sorts
                // false before true, so partial stacks are topped up first.
                foreach (var other in to.Cells.Where(c => c.Contains(cell.Thing.Uid) || c.IsEmpty()).OrderBy(c => c.IsEmpty()))
                {
                    // Example: with a stack size of 20, a source holding 15 and a target holding
                    // 12, room is 8. That leaves 7, which then go to an empty cell as min(20 - 0,
                    // 7) = 7. A full target gives room 0 and is skipped.
                    var room = Mathf.Min(cell.Thing.StackSize - other.Quantity, cell.Quantity);
                    if (room <= 0)
                    {
                        continue;
                    }

                    if (other.IsEmpty())
                    {
                        other.Set(cell.Thing, room, cell.Durability);
                    }
                    else
                    {
                        other.Add(room);
                    }

                    cell.Remove(room);
                    // Stops once the source cell is emptied. Whatever does not fit stays in the
                    // source cell.
                    if (cell.Thing == null)
                    {
                        break;
                    }
                }
            }

            // Both storages fire once after all cells are moved, not once per cell, and then the
            // selection redraws.
            from.Fire();
            to.Fire();
            _selection.Refresh();
        }

        private void OnBuy()
        {
            // A next size of 0 means the chest is already at its largest, so nothing is charged.
            if (_settings.NextSize(Chest, _chest.Length) == 0)
            {
                return;
            }

            _settings.Next(Chest, _chest.Length, out var size, out var cost);
            // Extend is passed as the callback of the dublon subtraction. The label carries the
            // new size.
            _dublons.DublonSubtract.Fire(cost, () => Extend(size), null, "chest.extend." + size);
        }

        private void OnBuyVideo()
        {
            // The size is taken before the video starts, so the callback extends to the size that
            // was next when the button was pressed.
            var size = _settings.NextSize(Chest, _chest.Length);
            if (size == 0)
            {
                return;
            }

            _advertise.ShowVideo("chest.extend", result =>
            {
                if (result == Result.Success)
                {
                    Extend(size);
                }
            }, size.ToString());
        }

        private void Extend(int size)
        {
            // After the resize, the view is bound to the storage and given its handlers again,
            // then refreshed.
            _containers.ResizeStorage(_chest.Uid, size);
            _view.SetInventory(_chest);
            _view.Listen(_selection.OnClick, OnDrag, OnBuy, OnBuyVideo, _dragItem, OnPut, OnGet);
            Refresh();
        }

        private void Refresh()
        {
            _view.Refresh();
            // The put-all and get-all buttons are enabled according to whether the chest and the
            // backpack, respectively, hold any item.
            _view.RefreshButtons(_chest.Cells.Any(c => c.Thing != null), _containers.Storages[Backpack].Cells.Any(c => c.Thing != null));
        }
    }
}
