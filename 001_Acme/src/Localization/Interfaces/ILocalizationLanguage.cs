using Acme.Localization.Enums;

namespace Acme.Localization.Interfaces
{
    /// <summary>
    /// The current language and the ones the player can step through.
    /// </summary>
    public interface ILocalizationLanguage
    {
        Language CurrentLanguage { get; set; }
        Language[] AvailableLanguages { get; }
        void NextLanguage();
        void PreviousLanguage();
    }
}
