/*
 * Declares a Zenject signal passing a ThingType and an int to subscribers.
 */
using Things.Models;
using Zenject;

namespace Survival.Signals
{
    public class AddItemMessage : Signal<ThingType, int, AddItemMessage>
    {
    }
}
