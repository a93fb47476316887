namespace Survival.Controllers.InventoryObserver
{
    /// <summary>
    /// Purchased items handed to the inventory by AddPurchasedItems; the callback gets back
    /// what did not fit.
    /// </summary>
    public class ItemsExchange
    {
    }
}
