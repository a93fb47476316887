/*
 * Storage panel that hands its storage and the inventory callbacks to the drag display and wires
 * the two extension buttons. SetInventory and Listen set it up, Refresh redraws the slots after
 * the storage changes, and Unlisten releases all three at once.
 */
using System;
using Acme.Gui.Abstractions;
using Containers;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Widgets
{
    /// <summary>
    /// Storage panel whose storage can be extended, for dublons or for a video.
    /// </summary>
    public class UIInventoryPanelExtendable : AbstractPanel
    {
        [SerializeField] private UIDragContainerDisplay _inventory;
        [SerializeField] private UISimpleButton _buy;
        [SerializeField] private UISimpleButton _buyVideo;

        public void SetInventory(IStorage storage)
        {
            _inventory.Initialize(storage);
        }

        public void Listen(Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag, Action onBuy,
            Action onBuyVideo, UIDragItem dragItem)
        {
            _inventory.Listen(onInventory, onInventoryDrag, dragItem);
            _buy.Listen(onBuy);
            _buyVideo.Listen(onBuyVideo);
        }

        /// <summary>
        /// Overrides the panel's Unlisten so the display and both buttons drop their callbacks
        /// together.
        /// </summary>
        public override void Unlisten()
        {
            _inventory.Unlisten();
            _buy.Unlisten();
            _buyVideo.Unlisten();
        }

        public void Refresh()
        {
            _inventory.Refresh();
        }
    }
}
