/*
 * Tracks the current language among the injected available languages and fires the
 * language-changed signal on every assignment, even when the value is the same. The constructor
 * maps the system language through LanguageGroups and picks a substitute from the available list,
 * so the signal fires once during construction. PreviousLanguage and NextLanguage step through the
 * array and wrap around at the ends.
 */
using System;
using Acme.Localization.Enums;
using Acme.Localization.Signals;
using UnityEngine;
using LocalizationSignal = Acme.Localization.Signals.LocalizationSignal;

namespace Acme.Localization.Controllers
{
    public class LanguageDetector : Interfaces.ILocalizationLanguage
    {
        private readonly Signals.LocalizationSignal.OnLanguageChanged _onLanguageChanged;

        [Zenject.Inject]
        public LanguageDetector(Enums.Language[] languages, LanguageGroups groups,
            Signals.LocalizationSignal.OnLanguageChanged onLanguageChanged)
        {
            AvailableLanguages = languages;
            _onLanguageChanged = onLanguageChanged;
            var language = LanguageGroups.Convert(Application.systemLanguage);
            CurrentLanguage = groups.FindSubstitution(AvailableLanguages, language);
        }

        private Enums.Language _currentLanguage;

        public Enums.Language CurrentLanguage
        {
            get => _currentLanguage;
            set
            {
                _currentLanguage = value;
                _onLanguageChanged.Fire();
            }
        }

        public Enums.Language[] AvailableLanguages { get; private set; }

        public void PreviousLanguage()
        {
            // With 3 languages and the current one at index 0, the index becomes -1, and adding 3
            // gives 2, the last language.
            var index = Array.IndexOf(AvailableLanguages, CurrentLanguage) - 1;
            if (index < 0)
            {
                index += AvailableLanguages.Length;
            }

            CurrentLanguage = AvailableLanguages[index];
        }

        public void NextLanguage()
        {
            // With 3 languages and the current one at index 2, 3 % 3 wraps to 0. If the current
            // language is not in the array, IndexOf gives -1, and -1 + 1 selects the first
            // language.
            var index = Array.IndexOf(AvailableLanguages, CurrentLanguage) + 1;
            CurrentLanguage = AvailableLanguages[index % AvailableLanguages.Length];
        }
    }
}
