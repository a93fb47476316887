/*
 * Sliding popup that offers a choice between watching a video and paying dublons, with a close
 * button. Set fills in the header, shown in upper case, and the description, and switches the
 * price area; Listen and Unlisten bind and release the three buttons.
 */
using System;
using Acme.Helpers;
using DG.Tweening;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class VideoOrDublonsPopup : SlidingWindowPrefab
    {
        [SerializeField] private UISimpleButton _video;
        [SerializeField] private UISimpleButton _dublons;
        [SerializeField] private UISimpleButton _close;

        [SerializeField] private Text _header;
        [SerializeField] private Text _description;
        [SerializeField] private Text _dudlonsCost;
        [SerializeField] private Text _free;

        [SerializeField] private Image _dublon;
        
        public void Set(int dublonsCost, string headerText, string descrText)
        {
            _header.text = headerText.ToUpper();
            _description.text = descrText;

            // A cost of zero shows the free label and hides both the amount and the dublon icon;
            // any other cost, negative included, shows the amount and the icon.
            if (dublonsCost == 0)
            {
                _free.Activate();
                _dudlonsCost.Deactivate();
                _dublon.Deactivate();
            }
            else
            {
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
            _video.Listen(onVideo);
            _dublons.Listen(onDublons);
            _close.Listen(onClose);
        }

        public override void Unlisten()
        {
            _video.Unlisten();
            _dublons.Unlisten();
            _close.Unlisten();
        }
    }
}
