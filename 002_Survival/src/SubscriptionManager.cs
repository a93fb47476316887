using System.Linq;
using Acme.Market;
using Zenject;

/// <summary>
/// Premium is an active store subscription (any of the Subscriptions asset), read once the store
/// is ready.
/// </summary>
public class SubscriptionManager : IInitializable
{
    private readonly IMarketController _market;
    private readonly SubscriptionsDataBase _subscriptions;

    public static bool IsPremium { get; private set; }

    public SubscriptionManager(IMarketController market, SubscriptionsDataBase subscriptions)
    {
        _market = market;
        _subscriptions = subscriptions;
    }

    public void Initialize()
    {
        _market.ListenInitialize(OnMarketInitialize);
    }

    private void OnMarketInitialize(bool initialized)
    {
        IsPremium = initialized && _subscriptions.All.Any(s => _market.IsSubscriptionEnabled(s, null));
    }
}
