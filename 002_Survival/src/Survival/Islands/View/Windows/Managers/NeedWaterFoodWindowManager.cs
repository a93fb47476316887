/*
 * Popup telling the player they lack water or food for a trip, with a button that jumps to the
 * station producing it. Open records which station the view points to and how to close the calling
 * window. On OK, the scene is searched for the UIStationComponent with that station name. This
 * popup, the parent window and the map panel are then closed before the station is opened. Closing
 * without OK just fires the back signal.
 */
using System;
using Acme.Gui;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Components;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Islands.View.Windows.View;
using Survival.Signals;
using UnityEngine;

namespace Survival.Islands.View.Windows.Managers
{
    public class NeedWaterFoodWindowManager : AbstractWindowManager, IOpen<NeedWaterFoodWindowManager.Model>, IPopUp
    {
        private readonly NeedWaterFoodWindow _view;
        private readonly OnBack _onBack;
        private readonly OpenStation _openStation;
        private readonly MapPanelManager _mapWindowInterfaceManager;
        
        /// <summary>
        /// Supplied by Open. OnOk invokes it without a null check, so Open must run before OK is
        /// pressed.
        /// </summary>
        private Action _closeParent;
        /// <summary>
        /// Station name returned by the view's setter, matched against UIStationComponent.Station.
        /// </summary>
        private string _stationName;

        public NeedWaterFoodWindowManager(NeedWaterFoodWindow view, OnBack onBack, OpenStation openStation, MapPanelManager mapWindowInterfaceManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _openStation = openStation;
            _mapWindowInterfaceManager = mapWindowInterfaceManager;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnOk);
        }

        /// <summary>
        /// Closing happens only once a matching station is found. If none matches, everything stays
        /// open and an error is logged.
        /// </summary>
        private void OnOk()
        {
            foreach (UIStationComponent station in GameObject.FindObjectsOfType<UIStationComponent>())
            {
                if (station.Station != _stationName)
                {
                    continue;
                }

                OnClose();
                _closeParent();
                // The map panel is closed before OpenStation fires, so the station opens without
                // the map on top.
                _mapWindowInterfaceManager.Close();
                _openStation.Fire(station);
                return;
            }
            Debug.LogError("[NeedWaterWindowManager] Can't find station " + _stationName);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        /// <summary>
        /// When both flags are true, the food branch runs second and its station name, "FishNet",
        /// replaces the water one.
        /// </summary>
        public void Open(Model value)
        {
            _closeParent = value.CloseParent;
            if (value.NeedWater)
            {
                var window = _view.SetNeedWater();
                _stationName = window;
            }

            if (value.NeedFood)
            {
                var window = _view.SetNeedFood();
                _stationName = window;
            }
        }

        /// <summary>
        /// Open payload. CloseParent closes the window that raised the popup.
        /// </summary>
        public class Model
        {
            public Action CloseParent;
            public bool NeedWater;
            public bool NeedFood;
        }
    }
}
