/*
 * Reads the settings afresh from the data service on each access, so Music, Sound and
 * HandleVibration always see the last stored object, while the language comes from the
 * localization service rather than from the stored number.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Cloud.Interfaces;
using Acme.Localization.Interfaces;
using UnityEngine;

namespace Setting.Models
{
    /// <summary>
    /// The player's settings, kept under "Settings.All": music and sound volumes, vibration and the
    /// chosen language (as the Language enum's number).
    /// </summary>
    public class GameSettings : IGameSettings
    {
        private const string SettingsKey = "Settings.All";

        private readonly IDataService _dataService;
        private readonly ILocalizationLanguage _language;

        public GameSettings(IDataService dataService, ILocalizationLanguage language)
        {
            _dataService = dataService;
            _language = language;
        }

        public float Music
        {
            get { return Settings.Music; }
        }

        public float Sound
        {
            get { return Settings.Sound; }
        }

        public string CurrentLanguage
        {
            // The localization service's language as an enum name, not the saved Language field.
            get { return _language.CurrentLanguage.ToString(); }
        }

        private InnerSettings Settings
        {
            // Defaults (volumes 1, vibration on) apply both when the key is missing and when the
            // stored object comes back null.
            get { return _dataService.GetObject(SettingsKey, new InnerSettings()) ?? new InnerSettings(); }
        }

        public void HandleVibration()
        {
            if (Settings.Vibration)
            {
                Handheld.Vibrate();
            }
        }

        [System.Serializable]
        public class InnerSettings
        {
            public int Language;
            public float Music = 1f;
            public float Sound = 1f;
            public bool Vibration = true;
        }
    }
}
