/*
 * Declares a Zenject signal passing an int, an IStorage, an int, an IStorage.
 */
using Containers;
using Zenject;

namespace Survival.Signals
{
    public class PutInBelt : Signal<int, IStorage, int, IStorage, PutInBelt>
    {
    }
}
