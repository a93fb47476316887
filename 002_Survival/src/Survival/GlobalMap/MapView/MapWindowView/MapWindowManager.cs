/*
 * Opens and closes the global map window and keeps it in step with the player's trip between
 * anchors. Show pauses the game, hides the sun and calls ShowInitial. ShowInitial places the map
 * on the current trip and shows unlocked anchors, island markers and discoverable border regions.
 * It also attaches the click callbacks stored by Listen, so Listen has to run first or the
 * callbacks are still null. While the window is open and the player is sailing, Step moves the map
 * with trip progress and reruns ShowInitial on arrival. OnClose reverses what Show did.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Signals;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.Islands.Data;
using Other;
using UnityEngine;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap.MapView.MapWindowView {
    public class MapWindowManager : Spreadsheets.Stepables.IStepable
    {
        private readonly MapWindowView _view;
        private readonly Sun _sun;
        private readonly MapIslandGenerator _mapGenerator;
        private readonly Pause _pause;
        private readonly IslandsSystem _islandsSystem;
        private readonly IslandPrefabs _islandPrefabs;
        private readonly GlobalMapManager _globalMapManager;

        private Action<int> _onBorderClick;
        private Action<Index> _onIslandClick;
        private Action<int> _onAnchorClick;

        private bool _isWindowOpen;
        /// <summary>
        /// Cached from the player state so that Step tracks progress only while the player is
        /// sailing toward an anchor.
        /// </summary>
        private bool _isSwimToAnchor;

        public MapWindowManager(MapWindowView view, Sun sun, MapIslandGenerator mapGenerator, 
            Pause pause, IslandsSystem islandsSystem, IslandPrefabs islandPrefabs, GlobalMapManager globalMapManager) {
            _view = view;
            _sun = sun;
            _mapGenerator = mapGenerator;
            _pause = pause;
            _islandsSystem = islandsSystem;
            _islandPrefabs = islandPrefabs;
            _globalMapManager = globalMapManager;
        }

        public void Show() {
            _pause.Fire(true);
            _sun.Show(false);
            _view.Show(true);
           
            ShowInitial();

            _isWindowOpen = true;
        }

        private void ShowInitial() {
            _mapGenerator.Show(true);

            TripModel currentAnchor = _globalMapManager.GetCurrentAnchor();

            int place = GetEndPlace(currentAnchor);
            float shift = GetShift(currentAnchor);
            
            List<int> unlockRegionToView = _globalMapManager.GetOpenRegion();

            SetAnchorsVisible(unlockRegionToView);

            _mapGenerator.InstantMoveToAnchor(place, shift);

            List<PlaceIndex> islands = _islandsSystem.GetIslandsFromAnchor(place);

            PlaceIndex index = _mapGenerator.MarkerForIsland(islands);
            bool isVisit = _globalMapManager.IsIslandVisited(index.Uid);

            _mapGenerator.MarkerMigOn(islands, isVisit);

            List<int> availableAnchors = _globalMapManager.GetAvailableAnchors();
            // Drops earlier anchor listeners before new ones are attached, because ShowInitial
            // runs on every Show and again on arrival.
            _mapGenerator.Unlisten();

            // Anchor clicks are accepted only when the shift is exactly zero, not mid-trip.
            if (shift == 0) {
                _mapGenerator.ListenAnchors(_onAnchorClick, availableAnchors);
            }

            CreateIslands(place, shift);

            // Regions open for discovery are taken out of the closed list, so the two lists given
            // to SetAnchorsForDiscover don't overlap. Only the discoverable regions get the
            // border-click callback.
            List<int> availableToDiscoverRegions = _globalMapManager.GetAvailableToDiscoverRegions().ToList();
            List<int> closeRegions = _globalMapManager.GetCloseRegion();
            foreach (int discoverAnchor in availableToDiscoverRegions) {
                closeRegions.Remove(discoverAnchor);
            }

            _mapGenerator.ListenAnchors(_onBorderClick, availableToDiscoverRegions);
            _mapGenerator.SetAnchorsForDiscover(availableToDiscoverRegions, closeRegions);

            Position playerState = _globalMapManager.GetPlayerState();
            _isSwimToAnchor = playerState == Position.ToAnchor;
        }

        public void Listen(Action<int> onBorderClick, Action<Index> onIslandClick, Action<int> onAnchorClick) {
            _onBorderClick = onBorderClick;
            _onIslandClick = onIslandClick;
            _onAnchorClick = onAnchorClick;
        }

        /// <summary>
        /// Checks the view's active state rather than _isWindowOpen, so OnClose returns early when
        /// the view is already hidden and the pause is not released twice.
        /// </summary>
        private bool IsOpen() {
            return _view.gameObject.activeInHierarchy;
        }

        public void OnClose() {
            if(!IsOpen()) {
                return;
            }

            _isWindowOpen = false;
            _view.Show(false);
            _sun.Show(true);
            _pause.Fire(false);
            _mapGenerator.Show(false);
        }

        private void CreateIslands(int place, float shift) {
            int maxIsland = _mapGenerator.GetMaxIslands();

            for (int islandIndex = 0; islandIndex < maxIsland; islandIndex++) {
                Index index = new Index(islandIndex);
                ModelIsland model = _islandsSystem.GetModelIsland(index);

                Sprite icon = _islandPrefabs.GetMapIcon(model.Type);

                if (icon != null) {
                    _mapGenerator.SetIslandSprite(islandIndex, icon);
                }

                // An island takes clicks only if it belongs to the current anchor, the player
                // isn't mid-trip and the global map reports it as available. Other islands are
                // still passed on with isListen false.
                bool isListen = model.Anchor == place && shift == 0 && _globalMapManager.IsIslandAvailable(index);
                _mapGenerator.ListenIslandButtons(_onIslandClick, islandIndex, model.Island, isListen);
            }
        }

        public void SetAnchorsVisible(List<int> visibleAnchors) {
            _mapGenerator.SetVisibleAnchors(visibleAnchors);
        }

        /// <summary>
        /// Returns the larger of the trip's two anchors: Start 3 and End 5 give 5, and so do Start
        /// 5 and End 3.
        /// </summary>
        private int GetEndPlace(TripModel currentAnchor) {
            if (currentAnchor.Start > currentAnchor.End) {
                return currentAnchor.Start;
            }

            return currentAnchor.End;
        }

        /// <summary>
        /// Expresses progress relative to the anchor from GetEndPlace. Going from 3 to 5 at
        /// Progress 0.25 gives 0.25, while going from 5 to 3 at 0.25 gives 0.75. When Start equals
        /// End the result is 1 - Progress.
        /// </summary>
        private float GetShift(TripModel currentAnchor) {
            if (currentAnchor.Start < currentAnchor.End) {
                return currentAnchor.Progress;
            }

            return 1f - currentAnchor.Progress;
        }

        public bool IsPaused { get; private set; }

        public void Step() {
            if (!_isWindowOpen) {
                return;
            }

            if (!_isSwimToAnchor) {
                return;
            }

            TripModel currentAnchor = _globalMapManager.GetCurrentAnchor();

            int place = GetEndPlace(currentAnchor);
            float shift = GetShift(currentAnchor);

            if (shift != 0) {
                _mapGenerator.InstantMoveToAnchor(place, shift);
            }

            Position playerState = _globalMapManager.GetPlayerState();
            _isSwimToAnchor = playerState == Position.ToAnchor;
            
            // Once the player stops sailing, the full view is rebuilt so that the anchor and
            // island listeners held back during the trip are attached.
            if (!_isSwimToAnchor) {
                ShowInitial();
            }
        }
    }
}
