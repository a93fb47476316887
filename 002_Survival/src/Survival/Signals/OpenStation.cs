/*
 * Declares a Zenject signal whose subscribers receive one UIStationComponent.
 */
using Survival.Components;
using Zenject;

namespace Survival.Signals
{
    public class OpenStation : Signal<UIStationComponent, OpenStation>
    {
    }
}
