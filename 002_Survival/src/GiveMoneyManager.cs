/*
 * Once the market reports it is initialized, checks the premium flag and the last gift day kept in
 * the data service, adds the dublons to the player's save, and opens the alert window through
 * Transitions.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Market;
using Survival.Controllers;
using Survival.Windows;
using Zenject;

/// <summary>
/// Premium players get DAILY_DUBLONS dublons once a (UTC) day when the store is ready, and are told
/// so with an alert.
/// </summary>
public class GiveMoneyManager : IInitializable
{
    /// <summary>
    /// Holds the ticks of the UTC midnight of the last gift day; 0 means no gift has been given
    /// yet.
    /// </summary>
    private const string LAST_GIFT_KEY = "give.money.last.day";
    private const int DAILY_DUBLONS = 10;

    private readonly IMarketController _market;
    private readonly PlayerManager _player;
    private readonly IDataService _dataService;
    private readonly Transitions _transitions;

    public GiveMoneyManager(IMarketController market, PlayerManager player, IDataService dataService, Transitions transitions)
    {
        _market = market;
        _player = player;
        _dataService = dataService;
        _transitions = transitions;
    }

    public void Initialize()
    {
        // Listened after SubscriptionManager, so IsPremium is already known here.
        _market.ListenInitialize(initialized => GiveDaily());
    }

    private void GiveDaily()
    {
        // Midnight ticks are the same for every call on one UTC day, so the >= check below skips
        // repeat calls.
        var today = DateTime.UtcNow.Date.Ticks;
        if (!SubscriptionManager.IsPremium || _dataService.GetLong(LAST_GIFT_KEY, 0L) >= today)
            return;

        // The day is stored and saved before the dublons are added, so any later call on the same
        // day returns early.
        _dataService.SetLong(LAST_GIFT_KEY, today);
        _dataService.Save();
        _player.GetPlayerJson().Dublon += DAILY_DUBLONS;
        _player.Save();
        _transitions.Alert.Fire("PremiumDailyDublons");
    }

    /// <summary>
    /// Gets the alert window's open signal once, when this object is built.
    /// </summary>
    public class Transitions
    {
        public readonly OpenSignal<AlertPopupManager, string> Alert;

        public Transitions(WindowsController window)
        {
            Alert = window.Window<AlertPopupManager, string>();
        }
    }
}
