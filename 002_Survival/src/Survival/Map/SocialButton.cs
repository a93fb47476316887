/*
 * Social link button that shows an icon and, when clicked, passes its Settings to a listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map {
    public class SocialButton : MonoBehaviour {
        [Serializable]
        public class Settings {
            public string Id;
            public string Url;
            public Sprite Icon;
        }

        [SerializeField]
        private Image _icon;

        [SerializeField]
        private Button _button;

        private Settings _settings;
        private Action<Settings> _callback;

        public void Set(Settings settings) {
            // The icon image is optional; without it only the settings are stored.
            if (_icon != null) {
                _icon.sprite = settings.Icon;
            }

            _settings = settings;
        }

        public void Listen(Action<Settings> callback) {
            _callback = callback;
            // Each Listen call adds another listener, so two calls without Unlisten in between
            // fire the callback twice per click.
            _button.onClick.AddListener(OnClick);
        }

        public void Unlisten() {
            // This removes every onClick listener on the button, not only the one added here.
            _button.onClick.RemoveAllListeners();
            _callback = null;
        }

        private void OnClick() {
            // Clicks before both Set and Listen have run are ignored.
            if (_settings != null && _callback != null) {
                _callback(_settings);
            }
        }
    }
}
