using Acme.Cloud.DataService.Interfaces;
using Acme.Cloud.Interfaces;
using Acme.Cloud.Models;

namespace Acme.Cloud
{
    /// <summary>
    /// Tells DataManager which save to start from, by the snapshot kept under "GameData". The game
    /// keeps no save in a cloud, so there is never a cloud version.
    /// </summary>
    public class SaveGameTypeChecker : ISaveGameTypeChecker
    {
        private const string GameDataKey = "GameData";

        private readonly IDataService _dataService;

        public SaveGameTypeChecker(IDataService dataService)
        {
            _dataService = dataService;
        }

        public bool HasCloudVersion
        {
            get { return false; }
        }

        public bool HasOldVersion
        {
            get { return HasSavedVersion && _dataService.GetObject<GameData>(GameDataKey).Version < SaveGameService.Version; }
        }

        public bool HasSavedVersion
        {
            get { return _dataService.Has(GameDataKey); }
        }
    }
}
