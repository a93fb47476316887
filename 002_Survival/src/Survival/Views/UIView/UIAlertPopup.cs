/*
 * Simpler alert popup with a header and a description. The close button, the OK button and the
 * base close hook all call the same callback.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIAlertPopup : SlidingWindowPrefab
    {
        [SerializeField] private Text _header;
        [SerializeField] private Text _description;
        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _closeButton;

        public void Listen(Action onClose)
        {
            _closeButton.Listen(onClose);
            ListenClose(onClose);
            _okButton.Listen(onClose);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _okButton.Unlisten();
        }


		private void Update()
		{
            // Every frame, a label reading exactly "OK" is replaced with a fixed text, and any
            // other label is left alone.
            if (_okButton.GetComponentInChildren<Text>().text == "OK")
                _okButton.GetComponentInChildren<Text>().text = "好的";
        }


		public void Refresh(string header, string description)
        {
            // The header is upper-cased, so a null header throws.
            _header.text = header.ToUpper();
            _description.text = description;
        }
    }
}
