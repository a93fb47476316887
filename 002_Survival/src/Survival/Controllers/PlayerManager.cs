using Acme.Cloud.DataService.Interfaces;
using Save.Models;

namespace Survival.Controllers
{
    /// <summary>
    /// Holds the player's save (PlayerJson) under the "player" key of the data service.
    /// </summary>
    public class PlayerManager
    {
        private const string Key = "player";

        private readonly IDataService _dataService;
        private PlayerJson _player;

        public PlayerManager(IDataService dataService)
        {
            _dataService = dataService;
            IsNewPlayer = !_dataService.Has(Key);
        }

        /// <summary>True when no player was saved before this launch.</summary>
        public bool IsNewPlayer { get; }

        /// <summary>The new version after an update, or "No".</summary>
        public string IsGameUpdate { get; set; }

        /// <summary>The version played before the update.</summary>
        public string OldVersion { get; set; }

        public PlayerJson GetPlayerJson()
        {
            if (_player == null)
            {
                _player = _dataService.Has(Key) ? _dataService.GetObject<PlayerJson>(Key) : new PlayerJson();
            }

            return _player;
        }

        public void Save()
        {
            _dataService.SetObject(Key, GetPlayerJson());
            _dataService.Save();
        }
    }
}
