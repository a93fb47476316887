/*
 * Station window that hosts a main and a secondary panel in two mount points and closes through
 * one callback.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views
{
    public class UIStationView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private Transform _main;
        [SerializeField] private Transform _secondary;

        public void Listen(Action onClose)
        {
            // Both the close button and the base close hook end in onClose.
            _close.Listen(onClose);
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
        }

        /// <summary>
        /// Places the panel under _main. AttachSecondary does the same for _secondary.
        /// </summary>
        public void AttachMain(IPanel panel)
        {
            panel.Attach(_main);
        }

        public void AttachSecondary(IPanel panel)
        {
            panel.Attach(_secondary);
        }
    }
}
