/*
 * Button that shows a price in either an available or an unavailable style, and can be shown or
 * hidden.
 */
using System;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map {
    public class UIDublonButton : UISimpleButton {
        [SerializeField]
        private Sprite _active;

        [SerializeField]
        private Color _activeColor;

        [SerializeField]
        private Sprite _deactive;

        [SerializeField]
        private Color _deactiveColor;

        [SerializeField]
        private Image _background;

        [SerializeField]
        private Text _text;

        [SerializeField]
        private Text _price;

        private Action _callback;

        public void Active() {
            gameObject.Activate();
        }

        public void Deactive() {
            gameObject.Deactivate();
        }

        /// <summary>
        /// The available style uses the active colour and sprite, with the price in white.
        /// </summary>
        public void Open(int price) {
            _text.color = _activeColor;
            _price.text = string.Format("<color=white>{0}</color>", price);
            _background.sprite = _active;
        }

        /// <summary>
        /// The unavailable style uses the inactive colour and sprite, with the price in red.
        /// </summary>
        public void Close(int price) {
            _text.color = _deactiveColor;
            _price.text = string.Format("<color=red>{0}</color>", price);
            _background.sprite = _deactive;
        }
    }
}
