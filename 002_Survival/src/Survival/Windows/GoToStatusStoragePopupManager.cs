/*
 * Turns hunger and thirst alerts into a popup that sends the player to the matching built storage
 * station. Initialize subscribes to the status Show signal and Dispose removes that subscription.
 * OnShowStatus maps the status to its storage, looks the storage up among built stations and opens
 * this window through Transitions. Open keeps the station and builds the localized text. OK closes
 * the popup and then opens the kept station.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Components;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIView;
using Zenject;

namespace Survival.Windows
{
    /// <summary>
    /// Hunger or thirst falling to one of its alert steps (ShowStatus) while the storage of that
    /// status (FoodStorage, WaterStorage) stands on the raft points the player to it; OK opens the
    /// storage, where it is upgraded to keep more.
    /// </summary>
    public class GoToStatusStoragePopupManager : AbstractWindowManager, IOpen<UIStationComponent>, IInitializable, IDisposable, IPopUp
    {
        /// <summary>The storage of each status, as StatusStorageManager pairs them.</summary>
        private static readonly Dictionary<string, string> Storages = new Dictionary<string, string>
        {
            {"Hunger", "FoodStorage"},
            {"Thirst", "WaterStorage"}
        };

        private readonly UIGoToStatusStoragePopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly StatusSignals _statusSignals;
        private readonly OpenStation _openStation;
        private readonly Transitions _transitions;
        private readonly StationManager _stations;
        /// <summary>
        /// Set only by Open and read by OnOk.
        /// </summary>
        private UIStationComponent _storage;

        public GoToStatusStoragePopupManager(UIGoToStatusStoragePopup view, OnBack onBack, LocalizationManager localization,
            StatusSignals statusSignals, OpenStation openStation, Transitions transitions, StationManager stations) : base(view)
        {
            _stations = stations;
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _statusSignals = statusSignals;
            _openStation = openStation;
            _transitions = transitions;
        }

        public void Initialize()
        {
            _statusSignals.Show.Listen(OnShowStatus);
        }

        public void Dispose()
        {
            _statusSignals.Show.Unlisten(OnShowStatus);
        }

        public void Open(UIStationComponent storage)
        {
            _storage = storage;
            // The status is found by reverse lookup, so WaterStorage gives Thirst. First throws on
            // any station that is not one of the two storages, so Open expects a FoodStorage or
            // WaterStorage station.
            var status = Storages.First(pair => pair.Value == storage.Station).Key;
            // The description format receives the localized status name as its first argument and
            // the station's localized Name as its second.
            _view.Refresh(_localization.Get("GoToStatusStorage", "Header"),
                string.Format(_localization.Get("GoToStatusStorage", "Description"), _localization.Get("StatusStorage", status),
                    _localization.Get(storage.Station, "Name")),
                _localization.Get("GoToStatusStorage", "Button"));
        }

        public override void Listen()
        {
            _view.Listen(OnOk, _onBack.Fire);
        }

        // The popup opens where its name points: a status alert for hunger or thirst, once that status's storage is built.
        private void OnShowStatus(string uid)
        {
            string station;
            // Any status other than Hunger or Thirst is ignored.
            if (!Storages.TryGetValue(uid, out station))
            {
                return;
            }

            // If that storage is not built, FindBuilt returns null and no popup opens.
            var storage = _stations.FindBuilt(station);
            if (storage != null)
            {
                _transitions.GoToStatusStorage.Fire(storage);
            }
        }

        private void OnOk()
        {
            // The field is copied before OnBack fires, so the station opened is the one this popup
            // was opened for.
            var storage = _storage;
            _onBack.Fire();
            _openStation.Fire(storage);
        }

        /// <summary>
        /// Wraps this window's open signal, taken from WindowsController, so that OnShowStatus can
        /// open the popup with a station.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<GoToStatusStoragePopupManager, UIStationComponent> GoToStatusStorage;

            public Transitions(WindowsController window)
            {
                GoToStatusStorage = window.Window<GoToStatusStoragePopupManager, UIStationComponent>();
            }
        }
    }
}
