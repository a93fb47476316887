/*
 * Declares a Zenject signal whose subscribers receive a string and an int.
 */
using Zenject;

namespace Survival.Signals
{
    public class VehicleArrivedToPoint : Signal<string, int, VehicleArrivedToPoint>
    {
    }
}
