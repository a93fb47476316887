/*
 * One side's speech panel: it shows a portrait, a name and a text, and swaps Continue for Close on
 * the last phrase.
 */
using System;
using Acme.Localization.Controllers;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Dialogs.Views
{
    public class DialogPanel : MonoBehaviour 
    {
        [Inject]
        private LocalizationManager _localization;
        
        [SerializeField]
        private Image _portrait;

        [SerializeField]
        private Text _name;
        
        [SerializeField]
        private Text _text;

        [SerializeField]
        private UISimpleButton _continue;
        
        [SerializeField]
        private UISimpleButton _close;

        [SerializeField]
        private Text _closeText;

        /// <summary>
        /// DialogWindowView gives both side panels the same callbacks.
        /// </summary>
        public void Listen(Action onContinue, Action onClose)
        {
            _continue.Listen(onContinue);
            _close.Listen(onClose);
        }

        public void Unlisten()
        {
            _continue.Unlisten();
            _close.Unlisten();
        }

        public void ShowPanel(string portrait, string name, string text, bool isLast)
        {
            UISupport.SetSprite(_portrait, portrait);

            // The name label is optional; a panel without one still shows the portrait and the
            // text.
            if (_name != null)
            {
                _name.text = name;
            }
            
            _text.text = text;
            
            // Only one of the two buttons is active at any time.
            _continue.gameObject.SetActive(!isLast);
            _close.gameObject.SetActive(isLast);
        }
    }
}
