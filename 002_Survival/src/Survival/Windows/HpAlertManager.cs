/*
 * Opens the low-health popup whenever the status signals announce the health status. The popup
 * shows the current health and, while a canopy is built, a shortcut to it. Initialize and Dispose
 * bracket the subscription for the manager's lifetime. Show fills the view before base.Show, and
 * the canopy button closes the popup and opens the canopy station.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Components;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    /// <summary>
    /// The low-health warning: opens when health falls to one of its alert steps (ShowStatus for
    /// "Health"), shows the health left and, where a canopy stands on the raft, the canopy button,
    /// which opens the canopy to heal.
    /// </summary>
    public class HpAlertManager : AbstractWindowManager, IInitializable, IDisposable, IPopUp
    {
        /// <summary>
        /// Station uid looked up among built stations. The button appears only while such a station
        /// exists.
        /// </summary>
        private const string Canopy = "Canopy";

        private readonly UIHpAlertView _view;
        private readonly OnBack _onBack;
        private readonly PlayerStatus _status;
        private readonly StatusSignals _statusSignals;
        private readonly OpenStation _openStation;
        private readonly Transitions _transitions;
        private readonly StationManager _stations;

        public HpAlertManager(UIHpAlertView view, OnBack onBack, PlayerStatus status, StatusSignals statusSignals, OpenStation openStation,
            Transitions transitions, StationManager stations) : base(view)
        {
            _stations = stations;
            _view = view;
            _onBack = onBack;
            _status = status;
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

        public override void Show()
        {
            _view.SetHp(_status.Health.Value);
            _view.ShowButton(FindCanopy() != null);
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire, OnCanopy);
        }

        private void OnShowStatus(string uid)
        {
            // Other status uids are ignored. Only health opens this window, through the
            // Transitions open signal.
            if (uid == PlayerStatus.HEALTH)
            {
                _transitions.HpAlert.Fire();
            }
        }

        private void OnCanopy()
        {
            // Looked up again on click rather than reused from Show, because the canopy may be
            // gone by then. If it is gone, the popup just closes.
            var canopy = FindCanopy();
            _onBack.Fire();
            if (canopy != null)
            {
                _openStation.Fire(canopy);
            }
        }

        private UIStationComponent FindCanopy()
        {
            return _stations.FindBuilt(Canopy);
        }

        /// <summary>
        /// Holds this window's open signal, taken from WindowsController, so that OnShowStatus can
        /// open the window.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<HpAlertManager> HpAlert;

            public Transitions(WindowsController window)
            {
                HpAlert = window.Window<HpAlertManager>();
            }
        }
    }
}
