using Acme.Localization.Enums;
using Acme.Localization.Signals;

namespace Acme.Localization.Interfaces
{
    /// <summary>
    /// The text store behind LocalizationManager and the label components.
    /// </summary>
    public interface ILocalizationInternal
    {
        LocalizationSignal.OnLanguageChanged OnLanguageChanged { get; }
        string GetById(string id);
        string Get(string domainKey);
        string Get(string domain, string key, bool ignoreExeption = false);
        string Get(string domain, string key, Language language);
        string Id(string domain, string key);
    }
}
