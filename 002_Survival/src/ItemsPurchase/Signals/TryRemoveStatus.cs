using Zenject;
using static ItemsPurchase.ItemsPurchaseManager;

namespace ItemsPurchase.Signals
{
    /// <summary>
    /// Asks whether the player's hunger and thirst can pay a cost; StatusData.OnEnough runs when they can.
    /// </summary>
    public class TryRemoveStatus : Signal<StatusData, TryRemoveStatus>
    {
    }
}
