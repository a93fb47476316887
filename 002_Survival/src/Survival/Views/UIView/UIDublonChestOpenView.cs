/*
 * Window for opening a dublon chest. Several close buttons share one callback, the video button
 * has its own, and SetText sets the message.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIDublonChestOpenView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton[] _close;
        [SerializeField] private UISimpleButton _video;
        [SerializeField] private Text _text;

        public void Listen(Action onClose, Action onVideo)
        {
            // Every close button calls the same onClose.
            foreach (var button in _close)
                button.Listen(onClose);

            _video.Listen(onVideo);

        }

        public void SetText(string text)
        {
            _text.text = text;
        }


        public override void Unlisten()
        {
            foreach (var button in _close)
                button.Unlisten();
        }
    }
}
