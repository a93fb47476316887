/*
 * Declares a Zenject signal whose subscribers receive a single float value.
 */
using Zenject;

namespace Survival.Signals
{
    public class TimeHideMessage : Signal<float, TimeHideMessage>
    {
    }
}
