/*
 * Sliding info window with OK and close buttons. The close button and the window's own close path
 * both run onClose, OK runs onOk, and Unlisten detaches the two buttons.
 */
using System;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using UnityEngine;

#pragma warning disable 649

namespace Survival.Views.UIView
{
    public class UIInfoWindowNoAdv : SlidingWindowPrefab
    {
        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _closeButton;

        public void Listen(Action onOk, Action onClose)
        {
            _closeButton.Listen(onClose);
            ListenClose(onClose);
            _okButton.Listen(onOk);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _okButton.Unlisten();
        }
    }
}
