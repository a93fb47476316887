/*
 * Popup for speeding up an action by paying dublons. Set shows either a free label or the cost
 * with its icon, and Listen wires the pay and close buttons. Update swaps one fixed description
 * string for another every frame.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;


namespace Survival.Views.UIView
{
    public class SpeedUpPopup : AbstractWindowPrefab 
    {
        [SerializeField] private UISimpleButton _dublons;
        [SerializeField] private UISimpleButton _close;

        [SerializeField] private Text _videoSpeedUp;
        [SerializeField] private Text _dudlonsCost;
        [SerializeField] private Text _free;
        [SerializeField] private Image _dublon;
        [SerializeField] private Text _description;

        public void Set(string videoSpeedUp, int dublonsCost, string description)
        {
            _videoSpeedUp.text = videoSpeedUp;

            // A cost of 0 shows the free label and hides the price and its icon. The description
            // is written only when there is a cost, so a free call keeps whatever text was there
            // before.
            if(dublonsCost == 0)
            {
                _free.Activate();
                _dudlonsCost.Deactivate();
                _dublon.Deactivate();
            }
            else
            {
                _description.text = description;
                _free.Deactivate();
                _dudlonsCost.Activate();
                _dublon.Activate();
                _dudlonsCost.text = dublonsCost.ToString();
            }
        }

        public void ShowVideoButton(bool show)
        {
        }

        public void Listen(Action onVideo, Action onDublons, Action onClose)
        {
            _dublons.Listen(onDublons);

            _close.Listen(onClose);
        }

        public void Update()
        {
            // Runs every frame but acts only while the description equals the first fixed string,
            // which it replaces with the second.
            if (_description.text == "您可以加快项目的制作，以便观看视频")
            {
                _description.text = "您可以为了加快项目的制作，去观看视频";
            }
        }

        public override void Unlisten()
        {
            // Unhooks both buttons wired in Listen.
            _dublons.Unlisten();
            _close.Unlisten();
        }
    }
}
