/*
 * Window that shows the contents of an opened box and its open button. Prize slots are created
 * from a prefab under a layout and kept in _prizes in display order: AddPrizeForShow appends,
 * while RemovePrize and ClearPrizes destroy. SetCoinsButton switches the open button between its
 * free, video and coin variants. Buttons are wired by ListenWindow and released by UnlistenWindow.
 */
using Acme.Helpers;
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

namespace Survival.Views.UIView
{
    public class UIMainBoxOpenView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton[] _close;

        [Header("Кнопка открыть")]
        [SerializeField] private UISimpleButton _open;
        [SerializeField] private GameObject _forVideo;
        [SerializeField] private GameObject _forCoins;
        [SerializeField] private GameObject _forFree;
        [SerializeField] private Text _textVideoShow;
        [SerializeField] private Text _textBoxRenew;
        [SerializeField] private Text _cost;
        
        [Header("Ячейки")]
        [SerializeField] private UIUpgradableResultSlot _prefabItemSlot;
        [SerializeField] private Transform _layout;
        private int _framePause;
        /// <summary>
        /// Created on the first added prize and null until then. Its order matches the slots'
        /// sibling order under _layout.
        /// </summary>
        private List<UIUpgradableResultSlot> _prizes;
        

        public void ListenWindow(Action onClose, Action onOpen)
        {
            foreach (var button in _close)
            {
                button.Listen(onClose);
            }
            _open.Listen(onOpen);
        }

        /// <summary>
        /// Destroys each slot object and then empties the list; a null or empty list does nothing.
        /// Unity removes the objects at the end of the frame, but they leave the list at once.
        /// </summary>
        public void ClearPrizes()
        {
            if(_prizes == null || _prizes.Count == 0)
                return;
            for (int i = 0; i < _prizes.Count; i++)
            {
                Destroy(_prizes[i].gameObject);
            }
            _prizes.Clear();
        }

        /// <summary>
        /// A cost of -1 selects the free variant and the renew text and ignores forCoins. Otherwise
        /// forCoins chooses coins over video, the cost is written in either case, and the video
        /// hint shows only with the video variant.
        /// </summary>
        public void SetCoinsButton(bool forCoins, int cost = 0)
        {
            if (cost == -1)
            {
                _forFree.SetActive(true);
                _forVideo.SetActive(false);
                _forCoins.SetActive(false);
                _textVideoShow.gameObject.SetActive(false);
                _textBoxRenew.gameObject.SetActive(true);
            }
            else
            {
                _forFree.SetActive(false);
                _forVideo.SetActive(!forCoins);
                _forCoins.SetActive(forCoins);
                _cost.text = cost.ToString();
                _textBoxRenew.gameObject.SetActive(false);
                _textVideoShow.gameObject.SetActive(!forCoins);
            }
        }

        public void ShowOpenButton(bool show)
        {
            _open.gameObject.SetActive(show);
        }

        public void AddPrizeForShow(Item item, int count)
        {
            if (_prizes == null)
            {
                _prizes = new List<UIUpgradableResultSlot>();
            }
            // Passing false keeps the prefab's local position and scale under the layout. The slot
            // is placed at index _prizes.Count, right after the earlier prize slots, before it
            // joins the list.
            var slot = Instantiate(_prefabItemSlot, _layout, false);
            slot.transform.SetSiblingIndex(_prizes.Count);
            slot.Set(item, count, true);
            _prizes.Add(slot);
        }

        /// <summary>
        /// The index must be valid for a list that already exists. The slot is destroyed, and later
        /// entries shift down by one.
        /// </summary>
        public void RemovePrize(int index)
        {
            Destroy(_prizes[index].gameObject);
            _prizes.RemoveAt(index);
        }

        public void UnlistenWindow()
        {
            foreach (var button in _close)
            {
                button.Unlisten();
            }
            _open.Unlisten();
        }

        public override void Unlisten()
        {
        }
    }
}
