/*
 * Bank window with three mount points. Main and secondary panels attach and detach through IPanel.
 * The top panel also gets a background: AttachTop turns on the Image on _top, and DettachTop turns
 * it off.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIBankView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private Transform _main;
        [SerializeField] private Transform _secondary;
        [SerializeField] private Transform _top;

        public void Listen(Action onClose)
        {
            _close.Listen(onClose);
            // The close button and the base close hook share one callback.
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
        }

        public void AttachMain(Acme.Gui.Interfaces.IPanel panel)
        {
            panel.Attach(_main);
        }

        public void AttachSecondary(Acme.Gui.Interfaces.IPanel panel)
        {
            panel.Attach(_secondary);
        }

        public void AttachTop(HealthManager topPanel)
        {
            topPanel.Attach(_top);
            // Requires an Image component on _top.
            _top.GetComponent<Image>().enabled = true;
        }

        public void DettachTop(HealthManager topPanel)
        {
            topPanel.Detach();
            _top.GetComponent<Image>().enabled = false;
        }

        public void DetachPanel(Acme.Gui.Interfaces.IPanel panel)
        {
            // Detach takes no slot, so the same call works for a panel under _main or under
            // _secondary.
            panel.Detach();
        }
    }
}
