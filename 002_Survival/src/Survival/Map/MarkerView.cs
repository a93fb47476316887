/*
 * Map marker that sits above its location, shows an icon, animates on and off, and reports its
 * location's Uid when clicked.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map {
    public class MarkerView : MonoBehaviour {
        [SerializeField]
        private UIWorldButton _button;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Animator _animator;

        public string Uid { get; private set; }

        public void Listen(Action<string> onButton) {
            // Uid is read when the click happens, so a later Set changes the value that gets
            // reported.
            _button.Listen(() => { onButton(Uid); });
        }

        public void Unlisten() {
            _button.Unlisten();
        }

        public void SetIcon(Sprite sprite) {
            _icon.sprite = sprite;
        }

        public void Show(bool state) {
            _animator.SetBool("IsEnabled", state);
        }

        public void Set(ILocation location) {
            // The marker floats 10 units above the location's position and takes its Uid, so
            // clicks map back to that location.
            transform.position = location.GetPosition() + Vector3.up * 10;
            Uid = location.Uid;
        }
    }
}
