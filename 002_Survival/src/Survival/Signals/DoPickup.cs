/*
 * Declares a Zenject signal whose subscribers receive one PickableComponent.
 */
using Survival.Components;
using Zenject;

namespace Survival.Signals
{
    public class DoPickup : Signal<PickableComponent, DoPickup>
    {
    }
}
