/*
 * Declares a Zenject signal whose subscribers receive a string and a float.
 */
using Zenject;

namespace Survival.Signals
{
    public class VehiclePause : Signal<string, float, VehiclePause>
    {
        
    }
}
