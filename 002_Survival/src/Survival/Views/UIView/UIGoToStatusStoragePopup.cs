/*
 * Sliding popup that shows a header, a description and a button caption, and routes its OK and
 * close buttons to the caller's actions. Listen wires both buttons and also passes onClose to
 * ListenClose from SlidingWindowPrefab, so the window's own close path runs the same action.
 * Unlisten drops the two button handlers, and Refresh only rewrites the three texts.
 */
using System;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649

namespace Survival.Views.UIView
{
    public class UIGoToStatusStoragePopup : SlidingWindowPrefab
    {
        [SerializeField] private Text _header;
        [SerializeField] private Text _description;
        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private Text _buttonText;

        public void Listen(Action onOk, Action onClose)
        {
            _okButton.Listen(onOk);
            _closeButton.Listen(onClose);
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _okButton.Unlisten();
        }

        public void Refresh(string header, string description, string button)
        {   
            _header.text = header;
            _description.text = description;
            _buttonText.text = button;
        }
    }
}
