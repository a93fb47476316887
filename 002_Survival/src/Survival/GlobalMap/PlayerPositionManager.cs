using Acme.Cloud.DataService.Interfaces;
using Observer;
using Observer.Models;
using Survival.GlobalMap.Data;
using Index = Survival.Islands.Data.Index;

namespace Survival.GlobalMap
{
    /// <summary>
    /// Keeps where the player is on the world map, saves it, and publishes its state to the
    /// "PlayerPosition" observer.
    /// </summary>
    public class PlayerPositionManager
    {
        private const string SAVE_KEY = "Map.PlayerPosition";

        private readonly IDataService _dataService;
        private readonly Observable<Position> _state;
        private readonly PlayerPosition _position;

        public PlayerPositionManager(IDataService dataService, ObserverManager observerManager)
        {
            _dataService = dataService;
            _position = _dataService.Has(SAVE_KEY)
                ? _dataService.GetObject<PlayerPosition>(SAVE_KEY)
                : new PlayerPosition();
            _state = (Observable<Position>) observerManager.GetObserver<Position>("PlayerPosition");
            _state.Value = _position.State;
        }

        public Position State => _position.State;

        /// <summary>The anchor the player stands at, or last left.</summary>
        public int Anchor => _position.Anchor;

        /// <summary>The island the player is on, while State is Island.</summary>
        public Index Island => _position.Island;

        public void SetAnchor(int anchor)
        {
            _position.Anchor = anchor;
            Set(Position.Anchor);
        }

        public void SetToAnchor()
        {
            Set(Position.ToAnchor);
        }

        public void SetIsland(Index island)
        {
            _position.Island = island;
            Set(Position.Island);
        }

        private void Set(Position state)
        {
            _position.State = state;
            _dataService.SetObject(SAVE_KEY, _position);
            _dataService.Save();
            _state.Value = state;
        }

        public override string ToString()
        {
            return _position.ToString();
        }
    }
}
