using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    /// <summary>
    /// Popup window with a close button and one action button; Escape closes it as the close
    /// button does.
    /// </summary>
    public class UIPopupWindow1Button : AbstractWindowPrefab
    {
        [SerializeField] protected UISimpleButton _close;
        [SerializeField] protected UISimpleButton _ok;

        private Action _onClose;

        public virtual void Listen(Action onClose, Action onOk)
        {
            _onClose = onClose;
            _close.Listen(onClose);
            _ok.Listen(onOk);
        }

        public override void Unlisten()
        {
            _onClose = null;
            _close.Unlisten();
            _ok.Unlisten();
        }

        public override void Show(Action listen)
        {
            base.Show(listen);
            ToControl();
        }

        /// <summary>
        /// Gives the window the Escape key, once its listeners are set.
        /// </summary>
        protected virtual void ToControl()
        {
            ListenClose(_onClose);
        }
    }
}
