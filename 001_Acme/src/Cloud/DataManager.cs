/*
 * Saves and restores the game snapshot that SaveGameService builds, through an IDataService under
 * the key "GameData". Load picks a source by checking the type checker's flags in a fixed order.
 * Commit writes the current snapshot and then flushes the store.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Cloud.Interfaces;
using Acme.Cloud.Models;
using Zenject;

namespace Acme.Cloud
{
    public class DataManager
    {
        private readonly SaveGameService _saveGameService;
        private readonly ISaveGameTypeChecker _saveGameTypeChecker;
        private readonly IDataService _dataService;
        
        private const string GameData = "GameData";
        
        [Inject]
        public DataManager(SaveGameService saveGameService, ISaveGameTypeChecker saveGameTypeChecker, IDataService dataService)
        {
            _saveGameService = saveGameService;
            _saveGameTypeChecker = saveGameTypeChecker;
            _dataService = dataService;
        }
        
        public void Commit()
        {
            var gameData = _saveGameService.BuildSnapshot();
            
            _dataService.SetObject(GameData, gameData);
            _dataService.Save();
        }
        
        public GameData Download()
        {
            return null;
        }
        
        public GameData Recover()
        {
            return null;
        }

        public GameData Create()
        {
            return _saveGameService.BuildSnapshot();
        }
        
        /// <summary>
        /// Order matters: a cloud version wins over an old one, which wins over a local save, and
        /// with none of them a fresh snapshot is built. The cloud and old branches return null, as
        /// Download and Recover do.
        /// </summary>
        public GameData Load()
        {
            if (_saveGameTypeChecker.HasCloudVersion)
                return Download();
            if (_saveGameTypeChecker.HasOldVersion)
                return Recover();
            if (_saveGameTypeChecker.HasSavedVersion)
                return _dataService.GetObject<GameData>(GameData);
            
            return Create();
        }
    }
}
