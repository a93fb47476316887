using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Windows
{
    /// <summary>
    /// The pause screen with its close button.
    /// </summary>
    public class PauseWindowView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;

        public void Listen(Action onClose)
        {
            _close.Listen(onClose);
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
        }
    }
}
