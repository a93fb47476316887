/*
 * Shows one localized hint when the object awakes. Before choosing the hint, it applies the saved
 * language from the settings record. In sequential mode it takes the next hint from a persisted
 * index, so each new view continues where the last one stopped. In random mode it picks any
 * visible hint and leaves the saved index alone.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Helpers;
using Acme.Localization.Components;
using Acme.Localization.Controllers;
using Acme.Localization.Interfaces;
using Survival.Signals;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Button.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Hints {
    public class HintView : MonoBehaviour {
        [SerializeField]
        private Text _hint;

        [SerializeField]
        private bool _isRandom;

        [Inject]
        private IDataService _dataService;

        [Inject]
        private LocalizationManager _localization;

        [Inject]
        private ILocalizationLanguage _language;

        [Inject]
        private Hints _hints;

        private const string HINT_SHOW = "hint.show";

        private int _index;

        private void Awake() {
            SetLanguage();
            Load();
            // The language must be set before the text is fetched, and Load must run before
            // ShowNext reads _index.
            ShowNext();
        }

        private void SetLanguage() {
            // Without a saved settings record, or if it reads as null, the current language stays
            // unchanged.
            if (!_dataService.Has("Settings.All")) return;
            var settings = _dataService.GetObject<Setting.Models.GameSettings.InnerSettings>("Settings.All", null);
            if (settings == null) return;
            _language.CurrentLanguage = (Acme.Localization.Enums.Language) settings.Language;
        }

        private void ShowNext() {
            var key = "Hints.";
            // Random picks do not touch _index and write nothing.
            if (_isRandom) {
                key += _hints.GetRandom();
            } else {
                // The index keeps growing after each view; Hints.Get wraps it, so with 3 visible
                // hints the values 0, 1, 2, 3 show hints 0, 1, 2, 0.
                key += _hints.Get(_index++);
                Save();
            }

            var txt = _localization.Get(key);
            _hint.text = txt;
        }

        private void Save() {
            _dataService.SetInt(HINT_SHOW, _index);
        }

        private void Load() {
            // The counter is created at 0 the first time, so GetInt always finds a value.
            if (!_dataService.Has(HINT_SHOW)) {
                _dataService.SetInt(HINT_SHOW, 0);
            }

            _index = _dataService.GetInt(HINT_SHOW);
        }
    }
}
