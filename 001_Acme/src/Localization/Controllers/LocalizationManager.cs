/*
 * A public facade over the internal localization service. Each Get overload forwards its call
 * unchanged, GetText formats a looked-up string with arguments, and Listen and Unlisten manage
 * subscriptions to the service's language-changed signal.
 */
using System;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Zenject;

namespace Acme.Localization.Controllers
{
    public class LocalizationManager : ILocalization
    {
        /// <summary>
        /// The plain provider returns this in place of text when a lookup throws.
        /// </summary>
        public const string EXEPTION = "Exception";
        /// <summary>
        /// The plain provider returns this when no key matches a full domain key.
        /// </summary>
        public const string NO_TRANSLATE = "No Translations";

        private readonly ILocalizationInternal _localizationInternal;

        [Inject]
        public LocalizationManager(ILocalizationInternal localizationInternal)
        {
            _localizationInternal = localizationInternal;
        }

        public string Get(string domainKey)
        {
            return _localizationInternal.Get(domainKey);
        }

        public string Get(string domain, string key, bool ignoreExeption = false)
        {
            return _localizationInternal.Get(domain, key, ignoreExeption);
        }

        public string Get(string domain, string key, Language language)
        {
            return _localizationInternal.Get(domain, key, language);
        }

        /// <summary>
        /// Calling this with no extra arguments passes an empty array, not null, so the text still
        /// goes through string.Format. For example, 'Level {0}' with 3 gives 'Level 3'.
        /// </summary>
        public string GetText(string domain, params object[] args)
        {
            if(args == null)
            {
                return this.Get(domain);
            }
            var text = this.Get(domain);
            return string.Format(text, args);
        }

        public void Listen(Action listener)
        {
            _localizationInternal.OnLanguageChanged.Listen(listener);
        }

        public void Unlisten(Action listener)
        {
            _localizationInternal.OnLanguageChanged.Unlisten(listener);
        }
    }
}
