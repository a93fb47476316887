/*
 * Declares a Zenject signal passing one Data value from the InventoryObserver namespace.
 */
using Survival.Controllers.InventoryObserver;
using Zenject;

namespace Survival.Signals
{
    public class AddItemGroup : Signal<Data, AddItemGroup>
    {
    }
}
