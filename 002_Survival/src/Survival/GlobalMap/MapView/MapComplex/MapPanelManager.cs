/*
 * Runs the global map panel. It turns touchpad drags into camera movement kept inside the map
 * bounds. It routes clicks on borders, islands and anchors from MapWindowManager to opening the
 * radar station, visiting an island or the anchor swim window. It closes the map when the player
 * swims to an island. Show subscribes everything and moves the camera to the player. Close undoes
 * the subscriptions and fires OnBack last. _playerOnIslandListen holds the one piece of shared
 * state.
 */
using System;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DG.Tweening;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.GlobalMap.MapView.MapWindowInterface;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.GlobalMap.MapView.PopWindows;
using Survival.Islands.Data;
using Survival.Signals;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap.MapView.MapComplex
{
    public class MapPanelManager : IPanel
    {
        /// <summary>
        /// Multiplier on touchpad deltas, applied with inverted sign: a value of 0.2 moves the
        /// camera by -6.7.
        /// </summary>
        private const float SPEED_MOVE_CAMERA = 33.5f;
        
        
        private readonly MapPanelView _view;
        private readonly MapIslandGenerator _mapIslandGenerator;
        private readonly MapWindowManager _mapWindowManager;
        private readonly OnBack _onBack;
        private readonly OpenStation _openStation;
        private readonly HudControlsManager _hudControlsManager;
        private readonly GlobalMapManager _globalMapManager;
        private readonly PlayerOnIsland _playerOnIsland;
        private readonly Transitions _transitions;
        private readonly WindowsController _windowsController;
        private readonly UIMapMover _uiMapMover;

        /// <summary>
        /// Tracks the PlayerOnIsland subscription, so repeated Show calls add the handler once and
        /// Close removes it once.
        /// </summary>
        private bool _playerOnIslandListen;

        public MapPanelManager(MapPanelView view, MapIslandGenerator mapIslandGenerator, MapWindowManager mapWindowManager,
                              OnBack onBack, OpenStation openStation, HudControlsManager hudControlsManager,
                              GlobalMapManager globalMapManager, PlayerOnIsland playerOnIsland,
                              Transitions transitions, WindowsController windowsController, 
                              UIMapMover uiMapMover)
        {
            _view = view;
            _mapIslandGenerator = mapIslandGenerator;
            _mapWindowManager = mapWindowManager;
            _onBack = onBack;
            _openStation = openStation;
            _hudControlsManager = hudControlsManager;
            _globalMapManager = globalMapManager;
            _playerOnIsland = playerOnIsland;
            _transitions = transitions;
            _windowsController = windowsController;
            _uiMapMover = uiMapMover;
            // Gives the generator the view's animated camera move, so the generator can pan the
            // map camera.
            _mapIslandGenerator.SetMoveCametaTo(_view.MoveToCameraPosition);
        }

        public string Uid => "MapPanel";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Show()
        {
            _mapIslandGenerator.SetPulse();
            _mapWindowManager.Listen(OnBorderClick, OnIslandClick, OnAnchorClick);
            _mapWindowManager.Show();
            if (!_playerOnIslandListen)
            {
                _playerOnIsland.Listen(PlayerSwimToIsland);
                _playerOnIslandListen = true;
            }

            // Must run before MoveToPlayerPosition, because this call finds the camera. Camera
            // moves do nothing while it is unset.
            _view.Listen(OnMoveX, OnMoveY);
            _view.Listen(Close, OnSettings);
            MoveToPlayerPosition();
        }

        /// <summary>
        /// Subscriptions are made in Show and released in Close; this panel hook does nothing.
        /// </summary>
        public void Listen()
        {
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        /// <summary>
        /// Bounds are the generated map extent shrunk by KoefBorder times SizeView on each side.
        /// Example: a generator max x of 100 with that product at 10 gives 90.
        /// </summary>
        private Vector2 MaxCoords => _mapIslandGenerator.MaxCoords() - _uiMapMover.KoefBorder * _uiMapMover.SizeView;
        private Vector2 MinCoords => _mapIslandGenerator.MinCoords() + _uiMapMover.KoefBorder * _uiMapMover.SizeView;

        private void PlayerSwimToIsland(bool swim, Index index)
        {
            // Only a completed swim closes the map; swim == false is ignored.
            if (!swim) return;
            Close();
        }

        private void OnMoveX(float value)
        {
            var max = MaxCoords.x;
            var min = MinCoords.x;

            // A negative value moves the camera forward, so at or past the edge that input snaps
            // the camera to the bound and stops. Example: x 95, max 90, value -1 sets x to 90. A
            // single step can still cross a bound; it is clamped on the next event in that
            // direction.
            if (_view.GetCameraX() >= max && value < 0)
            {
                _view.SetCameraPosition(max, _view.GetCameraY());
                return;
            }

            if (_view.GetCameraX() <= min && value > 0)
            {
                _view.SetCameraPosition(min, _view.GetCameraY());
                return;
            }

            _view.MoveCamera(-value * SPEED_MOVE_CAMERA, 0);
        }

        private void OnMoveY(float value)
        {
            var max = MaxCoords.y;
            var min = MinCoords.y;

            // Same clamping as the X axis, applied to Y.
            if (_view.GetCameraY() >= max && value < 0)
            {
                _view.SetCameraPosition(_view.GetCameraX(), max);
                return;
            }

            if (_view.GetCameraY() <= min && value > 0)
            {
                _view.SetCameraPosition(_view.GetCameraX(), min);
                return;
            }

            _view.MoveCamera(0, -value * SPEED_MOVE_CAMERA);
        }

        private void MoveToPlayerPosition()
        {
            var pos = _mapIslandGenerator.GetPlayerPosition();
            _view.MoveToCameraPosition(pos);
        }

        public void Close()
        {
            // Releases the view and window listeners and the swim listener before firing OnBack,
            // so nothing reacts after the panel is gone.
            _view.UnlistenOnClose();
            _mapWindowManager.OnClose();

            if (_playerOnIslandListen)
            {
                _playerOnIsland.Unlisten(PlayerSwimToIsland);
                _playerOnIslandListen = false;
            }

            _onBack.Fire();
        }

        private void OnSettings()
        {
            _transitions.Settings.Fire();
        }

        private void OnBorderClick(int region)
        {
            // The region is only logged. If the scene has a "Radar" station, the map closes and
            // that station opens; otherwise the map closes and crafting opens for "Radar".
            if (IsOneWindowOpened()) return;
            Debug.Log("region =" + region);
            var stations = GameObject.FindObjectsOfType<Survival.Components.UIStationComponent>();
            foreach(var st in stations)
            {
                if(st.Station.Equals("Radar")){
                    Close();
                    _openStation.Fire(st);
                    return;
                }
            }
            Close();
            _hudControlsManager.OnCrafting("Radar");
        }

        private void OnIslandClick(Index index)
        {
            // The click is ignored while another window is over the map; otherwise the visit
            // attempt goes to GlobalMapManager.
            if (IsOneWindowOpened()) return;
            Debug.Log("click on island " +  index.Archipelago + "."  + index.Island);
            _globalMapManager.TryVisitIsland(index);
        }

        private bool IsOneWindowOpened()
        {
            // True once the controller reports more than two open windows; map clicks are then
            // ignored.
            return _windowsController.OpenWindows() > 2;
        }

        private void OnAnchorClick(int index)
        {
            if (IsOneWindowOpened()) return;
            Debug.Log("Click on anchor = " + index);
            // Opens the anchor swim window with the clicked anchor index.
            _transitions.AnchorSwim.Fire(index);
        }
        
        /// <summary>
        /// Open signals built through WindowsController: AnchorSwim opens AnchorSwimManager with an
        /// int anchor, Settings opens PauseManager.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AnchorSwimManager, int> AnchorSwim;
            public readonly OpenSignal<PauseManager> Settings;
            
            public Transitions(WindowsController windows)
            {
                AnchorSwim = windows.Window<AnchorSwimManager, int>();
                Settings = windows.Window<PauseManager>();
            }
        }
    }
}
