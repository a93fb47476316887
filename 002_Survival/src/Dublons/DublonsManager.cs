using System;
using Acme.Analytics;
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
    /// </summary>
    public class DublonsManager : IInitializable, IDisposable
    {
        private readonly DublonSubtract _subtract;
        private readonly PlayerManager _player;
        private readonly AnalyticsManager _analytics;
        private readonly EventMessage _eventMessage;

        public DublonsManager(DublonSubtract subtract, PlayerManager player, AnalyticsManager analytics, EventMessage eventMessage)
        {
            _subtract = subtract;
            _player = player;
            _analytics = analytics;
            _eventMessage = eventMessage;
        }

        public void Initialize() => _subtract.Listen(OnSubtract);

        public void Dispose() => _subtract.Unlisten(OnSubtract);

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
