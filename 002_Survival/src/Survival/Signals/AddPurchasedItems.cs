/*
 * Declares a Zenject signal passing an ItemsExchange and a callback taking one.
 */
using System;
using Survival.Controllers.InventoryObserver;
using Zenject;

namespace Survival.Signals
{
    public class AddPurchasedItems : Signal<ItemsExchange, Action<ItemsExchange>, AddPurchasedItems>
    {
    }
}
