/*
 * Backpack info window that wires six buttons to caller-supplied actions, fills in the level, slot
 * and cost texts, and switches between an OK button and an extend button depending on whether the
 * inventory is full. Listen binds every button and Unlisten releases them all, so the two are
 * meant to be called as a pair around the window's use.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIBackpackInfoPanel : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _dublons;
        [SerializeField] private UISimpleButton _extend;
        [SerializeField] private UISimpleButton _cancel;
        [SerializeField] private UISimpleButton _ok;
        [SerializeField] private UISimpleButton _video;

        [SerializeField] private Text _backpackLevel;
        [SerializeField] private Text _slots;
        [SerializeField] private Text _cost;

        public void Listen(Action onClose, Action onDublons, Action onCancel, Action onOk, Action onVideo, Action onExtend)
        {
            _close.Listen(onClose);
            _dublons.Listen(onDublons);
            _extend.Listen(onExtend);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
            _video.Listen(onVideo);
            // Moves the window to the end of its parent's children, so it is drawn above its
            // sibling UI elements.
            transform.SetAsLastSibling();
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _dublons.Unlisten();
            _extend.Unlisten();
            _cancel.Unlisten();
            _ok.Unlisten();
            _video.Unlisten();
        }

        public void SetText(string levels, string slots, int cost)
        {
            _backpackLevel.text = levels;
            _slots.text = slots;
            _cost.text = cost.ToString();
        }

        public void InventoryFull(bool isFull)
        {
            // When full, only the OK button shows; otherwise only the extend button shows, so
            // exactly one of the two is active after each call.
            _ok.gameObject.SetActive(isFull);
            _extend.gameObject.SetActive(!isFull);
        }
    }
}
