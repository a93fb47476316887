/*
 * Exit-confirmation popup. Listen wires the close, cancel and OK buttons it gets from
 * UIPopupWindow2Buttons to the caller's actions, then moves the window last among its siblings so
 * it draws on top. QuitGame ends the application.
 */
using System;
using Acme.Gui.Abstractions;
using UnityEngine;

#pragma warning disable 649

namespace Survival.Views.UIView
{
    public class UIExitFromGameView : UIPopupWindow2Buttons
    {     
        [SerializeField] private GameObject _main;
        [SerializeField] private GameObject _crossPromoMain;
    
        public override void Listen(Action onClose, Action onCancel, Action onOk)
        {
            _close.Listen(onClose);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
            transform.SetAsLastSibling();
        }

        public void QuitGame()
        {
            Application.Quit();
        }
    }
}
