/*
 * Lottery box window with prize slots, a timer and three mutually exclusive open buttons. Listen
 * wires two close buttons and the open buttons. SetCost chooses the visible open button from a
 * cost code, SetClose hides all three, and SetPrizes fills the first slots. SetTimer and
 * DeactivateTimer control the timer text.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

namespace Survival.Views.UIView
{
    public class UILotteryBoxWindow : AbstractWindowPrefab
    {
        [SerializeField] private UIUpgradableResultSlot[] _slots;
        [SerializeField] private Text _timer;
        [Header("Buttons")]
        [SerializeField] private UISimpleButton[] _close;
        [SerializeField] private UISimpleButton _openFree;
        [SerializeField] private UISimpleButton _openVideo;
        [SerializeField] private UISimpleButton _open;
        [SerializeField] private Text _cost;
        [SerializeField] private Text _description;

        /// <summary>
        /// _close must hold at least two buttons, because indices 0 and 1 are used directly here,
        /// in Unlisten and in SetCost.
        /// </summary>
        public void Listen(Action onClose, Action onOpenFree, Action onOpenVideo, Action onOpen)
        {
            _close[0].Listen(onClose);
            _close[1].Listen(onClose);
            _openFree.Listen(onOpenFree);
            _openVideo.Listen(onOpenFree);
            _open.Listen(onOpen);
        }

        public override void Unlisten()
        {
            _close[0].Unlisten();
            _close[1].Unlisten();
            _openFree.Unlisten();
            _openVideo.Unlisten();
            _open.Unlisten();
        }

        /// <summary>
        /// The cost works as a code: 0 shows only the video button, -1 shows only the free button,
        /// and any other value shows the paid button with that number, so 150 displays "150". The
        /// second close button is hidden in every case.
        /// </summary>
        public void SetCost(int cost)
        {
            GameObjectHelpers.Deactivate(_close[1]);
            if (cost == 0) //reklama
            {
                GameObjectHelpers.Deactivate(_openFree);
                GameObjectHelpers.Activate(_openVideo);
                GameObjectHelpers.Deactivate(_open);
                return;
            }
            if (cost == -1) //бесплатная в наличии
            {
                GameObjectHelpers.Activate(_openFree);
                GameObjectHelpers.Deactivate(_openVideo);
                GameObjectHelpers.Deactivate(_open);
                return;
            }
            GameObjectHelpers.Deactivate(_openFree);
            GameObjectHelpers.Deactivate(_openVideo);
            GameObjectHelpers.Activate(_open);
            _cost.text = cost.ToString();
        }

        public void SetClose()
        {
            GameObjectHelpers.Deactivate(_openFree);
            GameObjectHelpers.Deactivate(_openVideo);
            GameObjectHelpers.Deactivate(_open);
        }

        /// <summary>
        /// While the timer is hidden, the first call only activates it and leaves the text
        /// unchanged. The text updates on the next call, once the timer is active and enabled.
        /// </summary>
        public void SetTimer(string timer)
        {
            if (_timer.isActiveAndEnabled)
            {
                _timer.text = timer;
                return;
            }
            
            GameObjectHelpers.Activate(_timer);
        }

        public void DeactivateTimer()
        {
            GameObjectHelpers.Deactivate(_timer);
        }

        /// <summary>
        /// All slots are hidden first, then the first prizes.Count slots are shown and filled. The
        /// list must not be longer than _slots.
        /// </summary>
        public void SetPrizes(List<MainBoxPrizeOpenManager.PrizeForMainBox> prizes)
        {
            foreach (var slot in _slots)
            {
                GameObjectHelpers.Deactivate(slot);
            }
            for (int i = 0; i < prizes.Count; i++)
            {
                GameObjectHelpers.Activate(_slots[i]);
                _slots[i].Set(prizes[i].Item, prizes[i].Count, true);
            }
        }
    }
}
