/*
 * Panel for a drop container that is still closed. It shows a header and an image, displays the
 * container's storage through a display widget, and offers two break actions, one of which can be
 * hidden. Set binds the storage, Listen binds the texts and actions, and Refresh forwards a single
 * cell update to the display.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Localization.Components;
using Containers.Models;
using DefaultNamespace;
using DropContainers.Panels;
using Save;
using Save.Models;
using Survival.Models;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIPanels
{
    public class UIDropContainerClosedPanel : AbstractPanel
    {
        [SerializeField] private Text _header;
        [SerializeField] private UIDropContainerDisplay _inventory;
        [SerializeField] private UISimpleButton _onBreakVideo;
        [SerializeField] private UISimpleButton _onBreakAxe;
        [SerializeField] private Image _image;

        public void Set(Containers.IStorage storage)
        {
            _inventory.Initialize(storage);
        }

        public void Listen(string header, Sprite sprite, Action onBreak, Action onBreakAxe)
        {
            _header.text = header;
            _image.sprite = sprite;
            _onBreakVideo.Listen(onBreak);
            _onBreakAxe.Listen(onBreakAxe);
        }

        public void SetVideoButtonVisible(bool visible)
        {
            // Only the video break button can be hidden; the axe button is left as it is.
            _onBreakVideo.gameObject.SetActive(visible);
        }

        public void Refresh(int number, Cell cell, string name, Color color)
        {
            _inventory.Refresh(number, cell, name, color);
        }
    }
}
