using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Market;
using Zenject;

/// <summary>
/// Premium is an active store subscription (any of the Subscriptions asset), read once the store
/// is ready or a subscription is bought (the shop's subscription offer), and saved for the next
/// start's splash, which comes before the store's answer.
/// </summary>
public class SubscriptionManager : IInitializable
{
    private readonly IMarketController _market;
    private readonly SubscriptionsDataBase _subscriptions;
    private readonly IDataService _dataService;

    public static bool IsPremium { get; private set; }

    public SubscriptionManager(IMarketController market, SubscriptionsDataBase subscriptions, IDataService dataService)
    {
        _market = market;
        _subscriptions = subscriptions;
        _dataService = dataService;
    }

    public void Initialize()
    {
        _market.ListenInitialize(OnMarketInitialize);
    }

    /// <summary>
    /// Subscribes in the store; premium is read again once the store answers.
    /// </summary>
    public void Subscribe(string uid)
    {
        _market.Subscribe(uid, (subscription, response) => OnMarketInitialize(true));
    }

    private void OnMarketInitialize(bool initialized)
    {
        IsPremium = initialized && _subscriptions.All.Any(s => _market.IsSubscriptionEnabled(s, null));
        if (!initialized)
            return;

        _dataService.SetBool("Subscription.premium", IsPremium);
        _dataService.Save();
    }
}
