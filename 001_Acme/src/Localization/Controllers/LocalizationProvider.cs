/*
 * Resolves localized strings from a LocalizationCache. It finds keys by domain and key or by id,
 * then reads the value either for the detector's current language or for a language given by the
 * caller. It also holds the language-changed signal that components subscribe to.
 */
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Acme.Localization.Signals;
using Zenject;
using UnityEngine;

namespace Acme.Localization.Controllers
{
    public partial class LocalizationProvider : ILocalizationInternal
    {
        private readonly LocalizationCache _data;
        private readonly ILocalizationLanguage _language;

        [Inject]
        public LocalizationProvider(LocalizationCache data, ILocalizationLanguage language, 
            LocalizationSignal.OnLanguageChanged onLanguageChanged)
        {
            _data = data;
            _language = language;
            this.OnLanguageChanged = onLanguageChanged;
        }

        public LocalizationSignal.OnLanguageChanged OnLanguageChanged { get; private set; }

        public string GetById(string id)
        {
            return this._data.FindById(id).Get(this._language.CurrentLanguage);
        }

        /// <summary>
        /// Shared by the Get overloads and Id, so all of them look up keys the same way.
        /// </summary>
        private Key GetKey(string domain, string key)
        {
            return this._data.Find(domain, key);
        }

        public string Get(string domain, string key, bool ignoreExeption = false)
        {
            return this.GetKey(domain, key).Get(this._language.CurrentLanguage);
        }

        public string Get(string domain, string key, Language language)
        {
            return this.GetKey(domain, key).Get(language);
        }
        /// <summary>
        /// Maps a domain and key to the stored id that GetById accepts later; TextLocalization.Set
        /// uses it this way.
        /// </summary>
        public string Id(string domain, string key)
        {
            return this.GetKey(domain, key).Id;
        }
    }
}
