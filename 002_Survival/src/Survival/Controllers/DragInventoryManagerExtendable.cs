using System;
using System.Linq;
using Acme.Gui.Interfaces;
using Advertising.Enums;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Dublons.Signals;
using Survival.Drag;
using Survival.Widgets;
using Things.Models;
using UnityEngine;

namespace Survival.Controllers
{
    /// <summary>
    /// The inventory beside a station or a container in the backpack window (Uid "DragInventory"):
    /// the player's items, moved through the SelectionManager. While a station names the items it
    /// accepts, only those can be picked up from it. The backpack is extended to its next size
    /// for that size's dublons or for a video.
    /// </summary>
    public class DragInventoryManagerExtendable : IBackpack
    {
        /// <summary>The storage extended, and its sizes' name in the extension settings.</summary>
        public const string Backpack = "Backpack";

        private readonly UIInventoryPanelExtendable _view;
        private readonly StackContainer _inventory;
        private readonly SelectionManager _selection;
        private readonly UIDragItem _dragItem;
        private readonly ContainersFactory _containers;
        private readonly ExtendableBackpackSettings _settings;
        private readonly DublonSignals _dublons;
        private readonly AdvertiseShow _advertise;
        private Item[] _available;

        public DragInventoryManagerExtendable(UIInventoryPanelExtendable view, StackContainer inventory, SelectionManager selection, UIDragItem dragItem,
            ContainersFactory containers, ExtendableBackpackSettings settings, DublonSignals dublons, AdvertiseShow advertise)
        {
            _view = view;
            _inventory = inventory;
            _selection = selection;
            _dragItem = dragItem;
            _containers = containers;
            _settings = settings;
            _dublons = dublons;
            _advertise = advertise;
        }

        public int BackpackSize => _containers.Storages[Backpack].Length;

        public string Uid => "DragInventory";

        /// <summary>
        /// Only these items can be picked up from the inventory until the panel closes.
        /// </summary>
        public void SetAvailableItems(Item[] items)
        {
            _available = items ?? Array.Empty<Item>();
            Refresh();
        }

        public void Attach(Transform parent)
        {
            _view.SetInventory(_inventory.Storage);
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _selection.Register(_inventory.Storage);
            _selection.Filter(CanPick);
            _selection.Listen(_view.Refresh);
            _view.Listen(_selection.OnClick, OnDrag, OnBuy, OnBuyVideo, _dragItem);
            Refresh();
        }

        public void Unlisten()
        {
            _selection.Deselect();
            _selection.Unfilter(CanPick);
            _selection.Unlisten(_view.Refresh);
            _selection.Unregister(_inventory.Storage);
            _view.Unlisten();
            _available = null;
        }

        /// <summary>Redraws the inventory after items left or came back.</summary>
        public void Refresh()
        {
            _inventory.Storage.Fire();
            _selection.Refresh();
        }

        private void OnBuy()
        {
            ExtendForDublons(null);
        }

        private void OnBuyVideo()
        {
            ExtendForVideo(null);
        }

        /// <summary>
        /// Pays the next size's dublons and extends the backpack to it; then onDone.
        /// </summary>
        public void ExtendForDublons(Action onDone)
        {
            if (_settings.NextSize(Backpack, BackpackSize) == 0)
            {
                return;
            }

            _settings.Next(Backpack, BackpackSize, out var size, out var cost);
            _dublons.DublonSubtract.Fire(cost, () =>
            {
                Extend(size);
                onDone?.Invoke();
            }, null, "backpack.extend." + size);
        }

        /// <summary>
        /// Extends the backpack to its next size once a video is watched; then onDone.
        /// </summary>
        public void ExtendForVideo(Action onDone)
        {
            var size = _settings.NextSize(Backpack, BackpackSize);
            if (size == 0)
            {
                return;
            }

            _advertise.ShowVideo("backpack.extend", result =>
            {
                if (result == Result.Success)
                {
                    Extend(size);
                    onDone?.Invoke();
                }
            }, size.ToString());
        }

        /// <summary>
        /// The grid is shown again over the larger storage, its new cells listened to.
        /// </summary>
        private void Extend(int size)
        {
            _containers.ResizeBackpack(size);
            _view.SetInventory(_inventory.Storage);
            _view.Listen(_selection.OnClick, OnDrag, OnBuy, OnBuyVideo, _dragItem);
            Refresh();
        }

        private void OnDrag(int index, Containers.IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        private bool CanPick(Cell cell, int index, CellContainer container)
        {
            return _available == null || container.Storage != _inventory.Storage || cell.Thing == null || _available.Contains(cell.Thing);
        }
    }
}
