/*
 * Declares a Zenject signal passing a string and a VehiclesSpawingManager.VehicleChanges value.
 */
using Survival.Ai.Vehicles;
using Zenject;

namespace Survival.Signals
{
    public class VehicleManagement : Signal<string, VehiclesSpawingManager.VehicleChanges, VehicleManagement>
    {
        
    }
}
