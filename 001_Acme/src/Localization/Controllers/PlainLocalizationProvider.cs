/*
 * Serves localized strings from one PlainLocalizationData asset, in which each key is named by its
 * full 'domain.key' text and also has an id. Lookups return the key's value for the current
 * language or for a given language. GetById and each Get overload log any exception and return the
 * EXEPTION marker instead. The domain-and-key methods join their parts with a dot in one static
 * StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Acme.Analytics;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Acme.Localization.Signals;
using UnityEngine;
using Zenject;

namespace Acme.Localization.Controllers
{
    public class PlainLocalizationProvider : ILocalizationInternal
    {
        /// <summary>
        /// Static, so every instance shares it; each use resets its length to 0 before appending.
        /// </summary>
        private static readonly StringBuilder _builder = new StringBuilder();

        private readonly PlainLocalizationData _data;
        private readonly ILocalizationLanguage _language;
        private readonly AnalyticsManager _analytics;

        //  Public
        [Inject]
        public PlainLocalizationProvider(PlainLocalizationData data, ILocalizationLanguage language, 
            LocalizationSignal.OnLanguageChanged onLanguageChanged, AnalyticsManager analytics)
        {
            _data = data;
            _language = language;
            _analytics = analytics;
            this.OnLanguageChanged = onLanguageChanged;
        }

        public LocalizationSignal.OnLanguageChanged OnLanguageChanged { get; private set; }

        public string GetById(string id)
        {
            try
            {
                // Data.Get uses Single, so an unknown or duplicated id throws and is caught below,
                // returning EXEPTION.
                SendUseKeys(_data.Get(id).Name);
                return _data.Get(id).Get(_language.CurrentLanguage);
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("[{0}] GetById| id={1}. ex={2}", this.GetType(), id, ex.Message);
                return LocalizationManager.EXEPTION;
            }
        }
        
        public string Get(string domainKey)
        {
            try
            {
                SendUseKeys(domainKey);
                // Missing data or a missing language service gives '-' rather than one of the
                // markers.
                if(_data == null || _language == null)
                {
                    return "-";
                }
                _builder.Length = 0;
                // Find uses SingleOrDefault on the name: no match returns null and gives
                // NO_TRANSLATE, while two keys with the same name throw and give EXEPTION.
                var key = _data.Find(domainKey);
                if (key != null)
                {
                    return key.Get(_language.CurrentLanguage);
                }

                return LocalizationManager.NO_TRANSLATE;
            }
            catch (Exception ex)
            {
                Debug.LogErrorFormat("[{0}] Get| key={1}. ex={2}", this.GetType(), domainKey, ex.Message);
                return LocalizationManager.EXEPTION;
            }
        }

        public string Get(string domain, string key, bool ignoreExeption = false)
        {
            try
            {
                SendUseKeys(domain +"."+ key);
                _builder.Length = 0;
                // For example, domain 'menu' and key 'play' look up 'menu.play'. Here a missing
                // key makes Find return null and the following Get throw, so the result is
                // EXEPTION rather than NO_TRANSLATE.
                return _data.Find(_builder.Append(domain).Append(".").Append(key).ToString())
                    .Get(_language.CurrentLanguage);
            }
            catch (Exception ex)
            {
                // ignoreExeption only suppresses the error log; the return value is the same
                // either way.
                if(!ignoreExeption)
                    Debug.LogErrorFormat("[{0}] Get| domain={1}. key={2}. ex={3}", this.GetType(), domain, key, ex.Message);
                return LocalizationManager.EXEPTION;
            }
        }

        public string Get(string domain, string key, Language language)
        {
            try
            {
                SendUseKeys(domain +"."+ key);
                _builder.Length = 0;
                return _data.Find(_builder.Append(domain).Append(".").Append(key).ToString())
                    .Get(language);
            }
            catch(Exception)
            {
                // This overload logs the failure as a plain message, not as an error.
                Debug.LogFormat("Не найден ключ в локализации domain={0}. key={1}. lang={2}.", domain, key, language.ToString());
                return LocalizationManager.EXEPTION;
            }
        }

        public string Id(string domain, string key)
        {
            _builder.Length = 0;
            // There is no catch here: an unknown name makes Find return null, and reading Id then
            // throws to the caller.
            return _data.Find(_builder.Append(domain).Append(".").Append(key).ToString()).Id;
        }

        private void SendUseKeys(string key)
        {
        }

        private Dictionary<string, object> GetDictionary(string key, string value)
        {
            return new Dictionary<string, object> {[key] = value};
        }
    }
}
