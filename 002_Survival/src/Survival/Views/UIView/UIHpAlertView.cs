/*
 * HP alert window that shows an HP number and offers either a canopy button, which runs
 * onInventory, or an OK button. The close button, the OK button and the window's own close path
 * all run onClose. ShowButton makes the two buttons mutually exclusive: true shows the canopy and
 * hides OK, and false does the reverse.
 */
using System;
using Acme.Gui.Abstractions;
using DG.Tweening;
using Survival.Signals;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 649
namespace Survival.Views.UIView
{
    public class UIHpAlertView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _canopy;
        [SerializeField] private UISimpleButton _ok;
        [SerializeField] private Text _hpText;
        public void Listen(Action onClose, Action onInventory)
        {
            _close.Listen(onClose);
            _ok.Listen(onClose);
            ListenClose(onClose);
            _canopy.Listen(onInventory);
        }

        public override void Unlisten()
        {
            _ok.Unlisten();
            _close.Unlisten();
            _canopy.Unlisten();
        }

        public void SetHp(int count)
        {
            _hpText.text = count.ToString();
        }

        public void ShowButton(bool canopyShow)
        {
            _canopy.gameObject.SetActive(canopyShow);
            _ok.gameObject.SetActive(!canopyShow);
        }
    }
}
