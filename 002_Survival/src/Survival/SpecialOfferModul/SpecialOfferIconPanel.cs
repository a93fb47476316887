/*
 * Unity panel holding the offer icon's buttons: Listen wires only the optional new-year button,
 * and Show activates the panel, hides the main button and sets the new-year button's visibility
 * from its flag.
 */
using System;
using Acme.Gui.Abstractions;
using JetBrains.Annotations;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.SpecialOfferModul
{
    public class SpecialOfferIconPanel : AbstractPanel
    {
        [SerializeField] private UISimpleButton _button;
        [SerializeField] [CanBeNull] private UISimpleButton _newYearButton;
        
        public bool IsActive => gameObject.activeSelf;

        public void Listen(Action onClick, Action onClickNewYear = null)
        {
            // The new-year button may be absent, so it is listened to only when both the button
            // and its callback exist.
            if (_newYearButton != null)
                if(onClickNewYear != null)
                _newYearButton.Listen(onClickNewYear);
        }

        public void Unlisten()
        {
            if (_newYearButton != null)
                _newYearButton.Unlisten();
        }

        public void Show(bool buttonVisible , bool newYearVisible)
        {
            if (gameObject == null)
                return;
            gameObject.SetActive(true);
            if (_button.gameObject != null)
                _button.gameObject.SetActive(false);
            if (_newYearButton != null)
                if(_newYearButton.gameObject != null) 
                _newYearButton.gameObject.SetActive(newYearVisible);
        }
    }
}
