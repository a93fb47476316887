using System.Collections.Generic;
using System.Linq;
using Inventory;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Survival.Signals;
using Survival.Views.UIView;
using Zenject;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap
{
    /// <summary>
    /// The world map's state for its views: open places, the player's position and anchor trips.
    /// Puts the islands of the player's anchor around the raft and lands the player at the end of
    /// a trip.
    /// </summary>
    public class GlobalMapManager : IInitializable, ITickable
    {
        private readonly AvailablePlacesManager _places;
        private readonly AnchorsTrip _anchorsTrip;
        private readonly IslandsSystem _islandsSystem;
        private readonly PlayerPositionManager _position;
        private readonly JourneyManager _journey;
        private readonly IslandManager _islandManager;
        private readonly IslandsGenerator _islandsGenerator;
        private readonly GlobalMapSignals _signals;
        private readonly PlayerOnIsland _playerOnIsland;
        private readonly UIHudControlsPanel _controls;

        public GlobalMapManager(AvailablePlacesManager places, AnchorsTrip anchorsTrip, IslandsSystem islandsSystem,
            PlayerPositionManager position, JourneyManager journey, IslandManager islandManager,
            IslandsGenerator islandsGenerator, GlobalMapSignals signals, PlayerOnIsland playerOnIsland,
            UIHudControlsPanel controls)
        {
            _places = places;
            _anchorsTrip = anchorsTrip;
            _islandsSystem = islandsSystem;
            _position = position;
            _journey = journey;
            _islandManager = islandManager;
            _islandsGenerator = islandsGenerator;
            _signals = signals;
            _playerOnIsland = playerOnIsland;
            _controls = controls;
        }

        public void Initialize()
        {
            if (_position.State != Position.ToAnchor)
            {
                GenerateIslands();
            }
            else
            {
                // A restart mid-trip shows the trip's speed-up controls again.
                _controls.ShowSwimAnchor(true);
            }

            if (_position.State == Position.Island)
            {
                // A restart on an island puts its resources and content back, and the player on it.
                _islandManager.Create(_position.Island);
                _playerOnIsland.Fire(true, _position.Island);
            }
        }

        /// <summary>
        /// Lands the player at the destination once a trip's time is up.
        /// </summary>
        public void Tick()
        {
            if (_position.State != Position.ToAnchor || !_journey.IsArrived)
            {
                return;
            }

            var anchor = _journey.Destination;
            _places.VisitAnchor(anchor);
            _position.SetAnchor(anchor);
            _journey.Finish();
            GenerateIslands();
        }

        public void TryVisitIsland(Index index)
        {
            _islandManager.TryVisit(index);
        }

        /// <summary>
        /// The leg sailed now; standing at an anchor, that anchor as Start and End with Progress 1.
        /// </summary>
        public TripModel GetCurrentAnchor()
        {
            if (_position.State == Position.ToAnchor && _journey.IsTraveling)
            {
                return _journey.GetCurrentLeg();
            }

            return new TripModel(_position.Anchor, _position.Anchor, 1f);
        }

        public List<int> GetOpenRegion()
        {
            return _places.Places.GetOpenRegions();
        }

        /// <summary>
        /// Every region of the islands table that is not open.
        /// </summary>
        public List<int> GetCloseRegion()
        {
            var open = GetOpenRegion();
            return GetAllRegions().Where(r => !open.Contains(r)).ToList();
        }

        /// <summary>
        /// Regions the player knows of but has not opened yet.
        /// </summary>
        public IEnumerable<int> GetAvailableToDiscoverRegions()
        {
            return GetAllRegions().Where(r =>
            {
                var region = _places.Places.GetRegion(r);
                return region != null && !region.Open;
            });
        }

        public List<int> GetAvailableAnchors()
        {
            return _places.Places.GetAvailableAnchors();
        }

        public bool IsIslandVisited(Index index)
        {
            return _places.IsIslandVisited(index);
        }

        public bool IsIslandAvailable(Index index)
        {
            var island = _places.Places.GetIsland(index);
            return island != null && island.Open;
        }

        public Position GetPlayerState()
        {
            return _position.State;
        }

        /// <summary>
        /// Sets off to an open anchor along the route of the anchors table and shows the HUD's
        /// speed-up panel; the player leaves the island first if on one.
        /// </summary>
        public void MoveToAnchor(int anchor)
        {
            var from = _position.Anchor;
            var place = _places.Places.GetAnchor(anchor);
            if (from == anchor || _position.State == Position.ToAnchor || place == null || !place.Open)
            {
                return;
            }

            var trace = _anchorsTrip.GetTrace(from, anchor);
            if (trace == null)
            {
                UnityEngine.Debug.LogErrorFormat("[{0}] no route from anchor {1} to {2}", GetType(), from, anchor);
                return;
            }

            if (_position.State == Position.Island)
            {
                _islandManager.Destroy();
                _playerOnIsland.Fire(false, _position.Island);
            }

            _islandsGenerator.Clear();
            _journey.Start(trace, _anchorsTrip.GetTime(trace));
            _position.SetToAnchor();
            _signals.StartSwim.Fire(from, anchor);
            _controls.ShowSwimAnchor(true);
        }

        /// <summary>
        /// Seconds the trip from the player's anchor takes; 0 to that anchor itself.
        /// </summary>
        public int GetAnchorTripTime(int anchor)
        {
            var from = _position.Anchor;
            return from == anchor ? 0 : _anchorsTrip.GetTime(from, anchor);
        }

        private IEnumerable<int> GetAllRegions()
        {
            return _islandsSystem.Islands.Select(i => i.Region).Distinct().OrderBy(r => r);
        }

        /// <summary>
        /// Puts the islands of the player's anchor around the raft anew: on arrival at an anchor
        /// and when the player leaves an island.
        /// </summary>
        public void GenerateIslands()
        {
            _islandsGenerator.Generate(_position.Anchor, IsIslandAvailable, TryVisitIsland);
        }
    }
}
