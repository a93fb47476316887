/*
 * Sliding yes/no purchase popup that shows a cost. Listen moves it to the front and sends yes to
 * onYes. The close button, the no button and the window's own close path all go to onNo, so every
 * way of dismissing the popup counts as declining. Refresh writes the cost.
 */
using System;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

namespace Survival.Views.UIView
{
    public class UIItemsPurchasePopup : SlidingWindowPrefab
    {
        [SerializeField] private Text _cost;
        [SerializeField] private UISimpleButton _yesButton;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private UISimpleButton _noButton;

        public void Listen(Action onYes, Action onNo)
        {   
            transform.SetAsLastSibling();
            _closeButton.Listen(onNo);
            _noButton.Listen(onNo);
            _yesButton.Listen(onYes);
            ListenClose(onNo);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _noButton.Unlisten();
            _yesButton.Unlisten();
        }

        public void Refresh(int cost)
        {
            _cost.text = cost.ToString();
        }
    }
}
