/*
 * Declares a Zenject signal whose subscribers receive a bool and a string.
 */
using Zenject;

namespace Survival.Signals
{
    public class LowStatusSignal : Signal<bool, string, LowStatusSignal>
    {
    }
}
