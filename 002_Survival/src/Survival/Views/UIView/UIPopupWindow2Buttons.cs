/*
 * Listen binds the three callbacks to their buttons and also passes the close callback to
 * ListenClose. Unlisten releases the three buttons.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    /// <summary>
    /// Popup window with a close button, a cancel button and an ok button.
    /// </summary>
    public class UIPopupWindow2Buttons : AbstractWindowPrefab
    {
        [SerializeField] protected UISimpleButton _close;
        [SerializeField] protected UISimpleButton _cancel;
        [SerializeField] protected UISimpleButton _ok;

        public virtual void Listen(Action onClose, Action onCancel, Action onOk)
        {
            _close.Listen(onClose);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
            // The one-button popup waits until it is shown to call ListenClose, but this popup
            // calls it straight away in Listen.
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _cancel.Unlisten();
            _ok.Unlisten();
        }
    }
}
