/*
 * Wraps the parameterless Zenject signal that is fired each time the current language is set.
 */
using Zenject;

namespace Acme.Localization.Signals
{
    public class LocalizationSignal
    {
        public class OnLanguageChanged : Signal<OnLanguageChanged>
        {
        }
    }
}
