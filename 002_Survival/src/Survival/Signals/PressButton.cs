/*
 * Declares a Zenject signal passing one HudControlsManager.TypeButtons value to subscribers.
 */
using Survival.Windows.Panels;
using Zenject;

namespace Survival.Signals
{
    public class PressButton : Signal<HudControlsManager.TypeButtons, PressButton>
    {
    }
}
