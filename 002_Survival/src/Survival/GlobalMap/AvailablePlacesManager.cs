/*
 * Keeps the player's discovered map places (islands, anchors and regions) in an AvailablePlaces
 * object and stores it under one data-service key after each change. The Places getter loads on
 * first use, and a missing save is replaced by defaults: anchor 1 with its islands, region 1 open
 * and region 2 closed. Visiting an anchor for the first time reveals its next anchors from
 * AnchorsTrip, and opening a region adds its anchors and the next region. When a tutorial quest
 * starts, islands tied to that quest are opened and their markers refreshed.
 */
using Acme.Cloud.DataService.Interfaces;
using Debug = UnityEngine.Debug;
using Survival.GlobalMap.Data;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Models;
using Survival.Signals;
using System.Collections.Generic;

namespace Survival.GlobalMap {
    public class AvailablePlacesManager {
        private string _saveKey;
        /// <summary>
        /// Null until the first Load or Clear; the Places getter relies on that null to trigger
        /// loading.
        /// </summary>
        private AvailablePlaces _places;
        private readonly IDataService _dataService;
        private readonly IslandsSystem _islandsSystem;
        private readonly AnchorsTrip _anchorsTrip;
        private readonly IslandsGenerator _islandsGenerator;

        public AvailablePlacesManager(IDataService dataService, IslandsSystem islandsSystem, AnchorsTrip anchorsTrip,
            IslandsGenerator islandsGenerator, TutorialQuestStart tutorialQuestStart) {
            _dataService = dataService;
            _islandsSystem = islandsSystem;
            _islandsGenerator = islandsGenerator;
            _anchorsTrip = anchorsTrip;

            // Every Save and Load uses this key, which SettingsPrefs derives from the class name.
            _saveKey = SettingsPrefs.GetKey(nameof(AvailablePlacesManager));

            // Islands tied to a quest are opened when the tutorial-quest signal reports that
            // quest.
            tutorialQuestStart.Listen(TryOpenIsland);
        }

        public AvailablePlaces Places {
            get {
                // Lazy load: any member that reads Places, including Save, loads or creates the
                // data first.
                if (_places == null) {
                    Load();
                }

                return _places;
            }
        }

        /// <summary>
        /// Сохраняет существоющую информацию в хранилище.
        /// </summary>
        public void Save() {
            Debug.LogFormat("[{0}] Save {1}\n", GetType(), Places);
            _dataService.SetObject(_saveKey, Places);
        }

        /// <summary>
        /// Загружает сохраннёную информацию.
        /// </summary>
        public void Load() {
            if (_dataService.Has(_saveKey)) {
                _places = _dataService.GetObject<AvailablePlaces>(_saveKey);
            } else {
                // Clear builds the defaults and saves them at once, so the key exists on the next
                // launch.
                Clear();
            }

            Debug.Log($"[{GetType()}] Load {Places}");
        }

        /// <summary>
        /// Сбрасывает данные к начальным.
        /// </summary>
        public void Clear() {
            // _places must be set before AddFirstPlaces reads Places; otherwise the getter would
            // call Load again and recurse into Clear.
            _places = new AvailablePlaces(_islandsSystem.GetIslandsFromAnchor(1));
            AddFirstPlaces();

            Save();
        }

        /// <summary>
        /// Устанавливает начальный якорь и регион.
        /// </summary>
        public void AddFirstPlaces() {
            PlaceInt anchor = new PlaceInt(1, true, 1);
            PlaceInt region = new PlaceInt(2, false, 0);

            Places.AddIslands(_islandsSystem.GetIslandsFromAnchor(1));
            Places.AddAnchor(anchor);
            // Region 1 is added from the same values as anchor 1: id 1, flag true, count 1.
            Places.AddRegion(anchor);
            Places.AddRegion(region);
        }

        /// <summary>
        /// Opens a discovered region: its anchors become reachable and the next region is known,
        /// closed, as region 2 is at the start.
        /// </summary>
        public void OpenRegion(int region) {
            // For example, OpenRegion(2) opens region 2, adds each anchor of region 2 as open with
            // count 0, then adds region 3 as closed.
            Places.SetRegionOpen(region);
            foreach (var anchor in _islandsSystem.GetAnchorsFromRegion(region)) {
                Places.AddAnchor(new PlaceInt(anchor, true, 0));
            }

            Places.AddRegion(new PlaceInt(region + 1, false, 0));
            Save();
        }

        public bool IslandIsOpen(Index island) {
            return Places.IslandIsOpen(island);
        }

        private void TryOpenIsland(string quest) {
            var islandsQuests = _islandsSystem.GetModelsIsland(quest);

            // A quest that no island model names does nothing and writes no save.
            if (islandsQuests.Count == 0) {
                return;
            }

            string debugMessage = "Open island ";
            foreach (var islandQuest in islandsQuests) {
                var island = islandQuest.Island;

                Places.SetIslandOpen(island);
                // The data is saved after each island, before its marker is updated.
                Save();
                _islandsGenerator.UpdateMarker(island);

                debugMessage += $"{island} ";
            }
        }

        public void VisitIsland(Index island) {
            Places.VisitIsland(island);
            Save();
        }

        public bool IsIslandVisited(Index island) {
            var place = Places.GetIsland(island);
            // An island that was never added counts as not visited.
            return place != null && place.VisitCount > 0;
        }

        public void VisitAnchor(int anchor) {
            // The anchor must already be in Places; GetAnchor returning null here would throw. New
            // neighbours are added only on the first visit, while the count is still 0.
            if (Places.GetAnchor(anchor).VisitCount == 0) {
                List<int> nextAnchors = _anchorsTrip.GetNextAnchors(anchor);
                foreach (var nextAnchor in nextAnchors) {
                    // Anchors that are already known keep their stored state.
                    if (Places.GetAnchor(nextAnchor) == null) {
                        Places.AddAnchor(new PlaceInt(nextAnchor, true, 0));
                    }
                }
            }

            int region = _islandsSystem.GetRegion(anchor);

            // The visit is recorded with the anchor's region, and the anchor's islands are added
            // after it.
            Places.VisitAnchor(anchor, region);
            var anchoIslands = _islandsSystem.GetIslandsFromAnchor(anchor);
            Places.AddIslands(anchoIslands);
            Save();
        }

        public override string ToString() {
            return Places.ToString();
        }
    }
}
