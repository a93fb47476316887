using System;
using Acme.Analytics;
using Acme.Merchant;
using Dublons.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Windows;
using Zenject;

namespace Dublons
{
    /// <summary>
    /// Pays dublons from the player's save on DublonSubtract: with enough the cost is taken and
    /// saved and onEnough runs; otherwise onNotEnough runs, or the player is told they lack dublons.
    /// The merchant's "Coins" (bought in the store or given for a video) are the player's dublons:
    /// whatever the merchant holds of them moves into the save.
    /// </summary>
    public class DublonsManager : IInitializable, IDisposable
    {
        private readonly DublonSubtract _subtract;
        private readonly PlayerManager _player;
        private readonly AnalyticsManager _analytics;
        private readonly EventMessage _eventMessage;
        private readonly MerchantInventory _inventory;
        private readonly Product _coins;

        public DublonsManager(DublonSubtract subtract, PlayerManager player, AnalyticsManager analytics, EventMessage eventMessage, MerchantInventory inventory)
        {
            _subtract = subtract;
            _player = player;
            _analytics = analytics;
            _eventMessage = eventMessage;
            _inventory = inventory;
            _coins = inventory.Find("Coins");
        }

        public void Initialize()
        {
            _subtract.Listen(OnSubtract);
            _inventory.AddTrigger(_coins, OnCoins);
            OnCoins(_coins, _inventory.Count(_coins));
        }

        public void Dispose()
        {
            _subtract.Unlisten(OnSubtract);
            _inventory.RemoveTrigger(_coins, OnCoins);
        }

        private void OnCoins(Product coins, int total)
        {
            if (total <= 0)
            {
                return;
            }

            _player.GetPlayerJson().Dublon += total;
            _player.Save();
            _inventory.Set(coins, 0);
        }

        private void OnSubtract(int cost, Action onEnough, Action onNotEnough, string placement)
        {
            var player = _player.GetPlayerJson();
            if (player.Dublon < cost)
            {
                if (onNotEnough != null)
                {
                    onNotEnough();
                }
                else
                {
                    _eventMessage.Fire("NotEnoughDublons", EventMessageType.Alert);
                }

                return;
            }

            player.Dublon -= cost;
            _player.Save();
            _analytics.Event("dublons.spent", placement);
            onEnough?.Invoke();
        }
    }
}
