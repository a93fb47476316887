/*
 * Drives a gift station panel that switches between a make-gifts view and a take-gifts view.
 * Listen wires the base panel, the take-and-close button, the video buttons and two drag cells
 * with fixed indices: 0 for the free gift and 1 for the video gift. Unlisten releases those same
 * widgets and then calls the base. OpenCraftWindow shows the make view. OpenTakeGiftsWindow shows
 * the take view and fills both cells and the coin count.
 */
using System;
using Acme.Helpers;
using Containers.Models;
using Other.UISupport;
using Things.Models;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using Things.Enums;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;

namespace Survival.Views.Panels
{
    public class UIChristmasPanel : UIStationAbstractPanel
    {
        [Header("----- Station Component -----")]
        [SerializeField]
        private GameObject _makeGiftsPanel;
        [SerializeField]
        private GameObject _takeGiftsPanel;
        
        [Header("----- Cells Setting -----")]
        [SerializeField]
        private UIDragItemCell _freeGift;
        [SerializeField]
        private UIDragItemCell _videoGift;
        
        [Header("----- Other Setting ------")]
        [SerializeField]
        private UISimpleButton _takeGiftsAndClose;
        [SerializeField]
        private UISimpleButton[] _videoButtons;
        [SerializeField]
        private Text _dublonsCount;
        
        [Inject]
        private DiContainer _container;

        public void Listen(string headerLable, Action onCollect, Action onTakeGiftsAndClose, Action<int> onOpenCell, UIDragItem dragItem, Containers.IStorage storage)
        {
            // The last base argument is null here, where the collector panel passes its video
            // callback; the video buttons get their own per-index callbacks instead.
            Listen(headerLable, onCollect, dragItem, null);
            _takeGiftsAndClose.Listen(onTakeGiftsAndClose);
            SetButtonsEnable(onOpenCell);
            _freeGift.Listen(0, null, null, dragItem, storage);
            _videoGift.Listen(1, null, null, dragItem, storage);
        }

        private void SetButtonsEnable(Action<int> onOpenCell)
        {
            var i = 0;
            foreach (var button in _videoButtons)
            {
                // Copying i into a per-iteration local gives each lambda its own index; capturing
                // i directly would make every button report the final count. With three buttons
                // the callbacks receive 0, 1 and 2.
                var index = i;
                // Alpha and scale are reset to 1 so a button left faded or shrunk by an earlier
                // state is visible again before it is activated.
                button.GetComponent<CanvasGroup>().alpha = 1;
                button.transform.localScale = new Vector3(1, 1, 1);
                button.Listen(() => onOpenCell(index));
                button.Activate();
                i++;
            }
        }

        public override void ContainerRegister()
        {
            base.ContainerRegister();
            // Output is registered after the base registration, with no prefab or grid.
            _containers.Add("Output", new Container(null, null));
        }

        public override void Unlisten()
        {
            _takeGiftsAndClose.Unlisten();
            foreach (var buttonVideoCell in _videoButtons)
            {
                buttonVideoCell.Unlisten();
            }

            _freeGift.Unlisten();
            _videoGift.Unlisten();
            base.Unlisten();
        }
        
        public override void OpenCraftWindow(StationRecipe reciept)
        {
            _makeGiftsPanel.SetActive(true);
            _takeGiftsPanel.SetActive(false);

            base.OpenCraftWindow(reciept);
        }

        public void OpenTakeGiftsWindow(Cell[] cells, int amount)
        {
            _makeGiftsPanel.SetActive(false);
            _takeGiftsPanel.SetActive(true);

            // cells must hold at least two entries: element 0 goes to the free-gift cell and
            // element 1 to the video-gift cell, matching the indices given in Listen.
            _freeGift.Set(cells[0]);
            _videoGift.Set(cells[1]);
            _dublonsCount.text = amount.ToString();
        }

        public bool IsVideoButtonEnable(int index)
        {
            // Reads the button's own active flag, so a button hidden only by a parent still counts
            // as enabled; index must lie within _videoButtons.
            return _videoButtons[index].gameObject.activeSelf;
        }
    }
}
