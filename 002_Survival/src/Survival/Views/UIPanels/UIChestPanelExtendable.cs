/*
 * Chest variant of the extendable inventory panel that adds put-all and get-all switch buttons to
 * the base inventory listeners. Listen and Unlisten first forward to the base class and then
 * handle the two extra switches.
 */
using System;
using Containers;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIPanels
{
    public class UIChestPanelExtendable : UIInventoryPanelExtendable
    {
        [SerializeField] private UISwitchButton _putAllInChest;
        [SerializeField] private UISwitchButton _getAllFromChest;

        public void Listen(Action<int, IStorage> onInventory, Action<int, IStorage> onInventoryDrag, Action onBuy, Action onBuyVideo, UIDragItem dragItem, Action onPut, Action onGet)
        {
            base.Listen(onInventory, onInventoryDrag, onBuy, onBuyVideo, dragItem);
            _putAllInChest.Listen(onPut);
            _getAllFromChest.Listen(onGet);
        }

        public override void Unlisten()
        {
            base.Unlisten();
            _putAllInChest.Unlisten();
            _getAllFromChest.Unlisten();
        }

        public void RefreshButtons(bool stateGetButton, bool statePutButton)
        {
            // Arguments arrive in (get, put) order, but the put switch is set first; each switch
            // still receives its own matching flag.
            _putAllInChest.Set(statePutButton);
            _getAllFromChest.Set(stateGetButton);
        }
    }
}
