using Zenject;
using static ItemsPurchase.ItemsPurchaseManager;

namespace ItemsPurchase.Signals
{
    /// <summary>
    /// Asks whether the inventory holds the ingredients; IngredientData.OnEnough runs when it does.
    /// </summary>
    public class TryRemoveItems : Signal<IngredientData, TryRemoveItems>
    {
    }
}
