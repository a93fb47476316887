using System;
using Acme.Localization.Enums;

namespace Acme.Localization.Interfaces
{
    /// <summary>
    /// Texts for the game's code, and the language-changed listeners.
    /// </summary>
    public interface ILocalization
    {
        string Get(string domainKey);
        string Get(string domain, string key, bool ignoreExeption = false);
        string Get(string domain, string key, Language language);
        string GetText(string domain, params object[] args);
        void Listen(Action listener);
        void Unlisten(Action listener);
    }
}
