/*
 * Window for crafting upgradable items that gives other panels three mount points. The recipe
 * panel goes under _main, the info panel under _secondary and a top panel under _top. Callers wire
 * closing with Listen and attach panels once the prefab exists.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Survival.Windows.Panels;
using UnityEngine.UI;

namespace Survival.Views 
{
    public class UICraftUpgradableView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private Transform _main;
        [SerializeField] private Transform _secondary;
        [SerializeField] private Transform _top;

        /// <summary>
        /// Both the close button and the base window's own close hook call the same onClose
        /// callback.
        /// </summary>
        public void Listen(Action onClose)
        {
            _close.Listen(onClose);
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
        }

        public void AttachRecipes(IPanel panel)
        {
            panel.Attach(_main);
        }

        public void AttachInfo(IPanel panel)
        {
            panel.Attach(_secondary);
        }

        public void AttachTop(HealthManager topPanel)
        {
            topPanel.Attach(_top);
            // Turns on the background Image on _top when a panel is placed there. The call throws
            // if _top has no Image component.
            _top.GetComponent<Image>().enabled = true;
        }
    }
}
