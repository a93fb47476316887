/*
 * Alert popup with a header, an attention line and a description, shown through
 * SlidingWindowPrefab. Both of its buttons and the base close hook lead to one callback.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIAlertAttentionPopup : SlidingWindowPrefab
    {
        [SerializeField] private Text _header;
        [SerializeField] private Text _attention;
        [SerializeField] private Text _description;
        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _closeButton;

        public void Listen(Action onClose)
        {
            _closeButton.Listen(onClose);
            ListenClose(onClose);
            // OK closes the popup too, so all three paths call onClose.
            _okButton.Listen(onClose);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _okButton.Unlisten();
        }

        public void Refresh(string header, string attention, string description)
        {
            // The texts are set as given, with no change of case.
            _header.text = header;
            _description.text = description;
            _attention.text = attention;
        }

        /// <summary>
        /// Every frame, an OK button label reading exactly "OK" is replaced with a fixed text. Once
        /// it has been replaced, the check fails and nothing more happens.
        /// </summary>
        private void Update()
        {
            if (_okButton.GetComponentInChildren<Text>().text == "OK")
                _okButton.GetComponentInChildren<Text>().text = "好的";
        }
    }
}
