using System;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Dublons.Signals;
using Survival.MapEvents;
using Things.Models;

namespace Survival.Map
{
    /// <summary>
    /// Shows the event of the lobby location opened with (its uid keys LocationEventsSetting);
    /// start sets the event going, and the dublon button pays its price to finish it at once. The
    /// rewards of a finished event are given when the Game starts (MapEventRewardManager).
    /// </summary>
    public class MapEventWindowManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly UIMapEventView _view;
        private readonly OnBack _onBack;
        private readonly MapEventsManager _events;
        private readonly Items _items;
        private readonly LocalizationManager _localization;
        private readonly DublonSubtract _dublonSubtract;
        private string _uid;

        public MapEventWindowManager(UIMapEventView view, OnBack onBack, MapEventsManager events, Items items,
            LocalizationManager localization, DublonSubtract dublonSubtract) : base(view)
        {
            _dublonSubtract = dublonSubtract;
            _view = view;
            _onBack = onBack;
            _events = events;
            _items = items;
            _localization = localization;
        }

        public void Open(string uid)
        {
            _uid = uid;
            var data = _events.GetEvent(uid);
            // A location with no event setting shows its name alone.
            if (data == null)
            {
                _view.Set(_localization.Get(uid, "Name"), new string[0], 0, 0, 0);
                _view.SetTime(true, false, string.Empty);
                return;
            }

            _view.Set(_localization.Get(uid, "Name"), data.Rewards.Select(r => _items.Get(r).Icon).ToArray(),
                data.Required[0], data.Required[1], data.DublonPrice);
            ShowTime(data);
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire, OnStart, OnQuick);
        }

        private void OnStart()
        {
            _events.StartEvent(_uid);
            ShowTime(_events.GetEvent(_uid));
        }

        /// <summary>Pays the event's price in dublons; with too few it stays as it is.</summary>
        private void OnQuick()
        {
            _dublonSubtract.Fire(_events.GetEvent(_uid).DublonPrice, () =>
            {
                _events.QuickFinishEvent(_uid);
                ShowTime(_events.GetEvent(_uid));
            }, null, "map.event." + _uid);
        }

        private void ShowTime(EventData data)
        {
            var left = data.EndTime - MapEventsManager.Now();
            _view.SetTime(data.IsStart, data.IsStart && left > 0, TimeSpan.FromSeconds(Math.Max(0, left)).ToString(@"hh\:mm\:ss"));
        }
    }
}
