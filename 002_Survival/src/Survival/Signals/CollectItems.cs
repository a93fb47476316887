/*
 * Declares a Zenject signal passing a string, an Item and an int.
 */
using Things.Models;
using Zenject;

namespace Survival.Signals
{
    public class CollectItems : Signal<string, Item, int, CollectItems>
    {
    }
}
