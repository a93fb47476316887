/*
 * Adapts SpecialOfferIconPanel to the HUD and panel interfaces: attaching and listening are passed
 * on to the panel, and the panel's button presses reach private forwarders that call whichever
 * callbacks ListenButton or ListenOnlyNewYear stored last.
 */
using System;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using UnityEngine;

namespace Survival.SpecialOfferModul
{
    public class SpecialOfferIconManager : IHud, IPanel
    {
        public string Uid { get => "SpecialOfferIcon"; }
        
        private readonly SpecialOfferIconPanel _panel;
        private readonly Pause _pause;
        private Action _onClick;
        private Action _onNewYear;

        // Выполняется при создании объекта и установки зависимостей через конструктор
        public SpecialOfferIconManager(SpecialOfferIconPanel panel)
        {
            _panel = panel;
        }

        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            // Moves the panel to the end of its new parent's children so it renders above sibling
            // UI.
            _panel.transform.SetAsLastSibling();
        }

        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
            // Hands over the forwarders rather than the stored callbacks, so later ListenButton
            // calls change behaviour without listening again.
            _panel.Listen(OnClick, OnNewYear);
        }

        public void Unlisten()
        {
            _panel.Unlisten();
        }

        public void ListenButton(Action onClick, Action onNewYear = null)
        {
            if (_panel == null)
                return;
            _panel.Show(onClick != null, false);
            _onClick = onClick;
            _onNewYear = onNewYear;
        }

        private void OnClick()
        {
            _onClick?.Invoke();
        }

        private void OnNewYear()
        {
            _onNewYear?.Invoke();
        }

        public void ListenOnlyNewYear(Action openNewYear)
        {
            if (_panel == null)
                return;
            // Only the new-year callback is replaced here; a previously stored click callback
            // stays.
            _onNewYear = openNewYear;
            _panel.Show(false, openNewYear != null);
        }
    }
}
