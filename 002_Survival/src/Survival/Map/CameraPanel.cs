/*
 * Map camera panel with the zoom-out and home buttons and the touchpad that pans the map. Init
 * must run before Listen or Unlisten, because it caches the UITouchpad component that the scroll
 * methods use. Listen wires both buttons and turns scrolling on. Unlisten removes both buttons and
 * turns scrolling off, first stopping any pan in progress.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Signals;
using Survival.Widgets.UI;
using Survival.Widgets.UI.Button;
using Survival.Widgets;
using Acme.Gui.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Acme.Joys;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Survival.Widgets.UI.Controll;
using Survival.Models;


namespace Survival.Map
{
    public partial class CameraPanel : AbstractPanel
    {
        [SerializeField] UISimpleButton _zoomOutButton;
        [SerializeField] UISimpleButton _homeButton;

        List<LocationView> _locations;
        LocalizationManager _localization;
        bool _isPlaying = false;
        JoysPlayer _player;
        UITouchpad PanView;

        private void Start()
        {
            // Making the panel the first sibling draws it beneath the other children of its
            // parent.
            transform.SetAsFirstSibling();
        }
        
        public void Init(JoysPlayer player)
        {
            _player = player;
            // The touchpad must be on the same game object as this panel.
            PanView = GetComponent<UITouchpad>();
        }

        public void Listen(Action onZoomOut, Action home)
        {
            _zoomOutButton.Listen(onZoomOut);
            _homeButton.Listen(home);

            EnableScroll();
        }



        public override void Unlisten()
        {
            _zoomOutButton.Unlisten();
            _homeButton.Unlisten();

            DisableScroll();
        }

        public void DisableScroll()
        {
            PanView.StopMove();
            PanView.Unlisten();
            ActiveZoomButton(true);
        }

        public void ActiveZoomButton(bool active)
        {
        }
    }
}
