/*
 * Declares a Zenject signal whose subscribers receive one ScreenState value.
 */
using Survival.Windows;
using Zenject;

namespace Survival.Signals
{
    public class ScreenStateChange : Signal<ScreenState, ScreenStateChange>
    {
    }
}
