/*
 * Decides when interstitial ads may be shown. Backpack ads need three things: the tutorial done or
 * sandbox mode on, at least two recorded game launches, and the current time past a stored
 * next-allowed time. After each backpack ad that time moves 30 minutes ahead and is saved through
 * the data service. Island-return ads use an in-memory counter, so only every second return shows
 * one. Initialize must run before the first check so the stored time is loaded.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Adrvertise;
using DefaultNamespace;
using Statistics;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Survival.Helpers {
    public class InterstitialController : IInitializable {
        /// <summary>
        /// DateTime ticks are 100 ns each, so 18,000,000,000 ticks is 1800 seconds, which is 30
        /// minutes.
        /// </summary>
        private const long TIME_TO_NEXT_ADV = 18_000_000_000L;
        private const string NEXT_ADV_TIME_KEY = "Adv.NextTime";
        private readonly AdvertiseShow _advertise;
        private readonly StatisticsManager _statistics;
        private readonly IDataService _dataService;
        private readonly AnalyticsRaft _analyticsRaft;

        private long _time;
        private int _countInterstitial;

        public InterstitialController(AdvertiseShow advertise, StatisticsManager statistics, IDataService dataService,
            AnalyticsRaft analyticsRaft) {
            _advertise = advertise;
            _dataService = dataService;
            _analyticsRaft = analyticsRaft;
            _statistics = statistics;
        }

        public void ShowInBackpack() {
            Debug.Log("I want to show interstitial, can I do it?");
            if (!IsConditionForBackpack()) {
                return;
            }

            Debug.Log("Yes, you can!");
            if (!_advertise.IsInterstitialReady()) {
                return;
            }

            _advertise.ShowInterstitial("backpack", null);
            // The next allowed time is set when the show is requested, and it is saved so the gap
            // also holds across restarts.
            _time = DateTime.Now.Ticks + TIME_TO_NEXT_ADV;
            Save();
        }

        public void PreloadInBackpack() {
            if (!IsConditionForBackpack()) {
                return;
            }

            if (_advertise.IsInterstitialReady()) {
                return;
            }

            _advertise.Preload(Advertising.Enums.AdvertiseType.Interstitital, null);
        }

        private bool IsConditionForBackpack() {
            if (!Quests.EventQuestStarter.TutorialDone && !global::Save.SaveGameManager.SandboxEnabled) {
                return false;
            }

            // A missing launch entry blocks the ad, just as a count below 2 does.
            if (_statistics.GetLocalEntry("player.gameLaunch") == null) {
                return false;
            }

            if (_statistics.GetLocalEntry("player.gameLaunch").Count < 2) {
                return false;
            }

            return DateTime.Now.Ticks >= _time;
        }

        public void ShowOnReturnIsland() {
            _countInterstitial++;
            // Counts 2, 4, 6 and so on show an ad; odd counts show none.
            if (_countInterstitial % 2 == 0) {
                _advertise.ShowInterstitial("islandreturn", OnShowInterstitial);
            }
        }

        private void OnShowInterstitial() {
            _analyticsRaft.OnTutorialEvent("ad.Interstitial.second");
        }

        public void PreloadForIsland() {
            var nextInterstitial = _countInterstitial + 1;
            // With count 0 or 1 the next return is 1 or 2, so the ad is preloaded. With count 2
            // the next is 3, so it is skipped. With count 3 the next is 4, so it is preloaded
            // again.
            if (nextInterstitial <= 2 || nextInterstitial % 2 == 0) {
                _advertise.Preload(Advertising.Enums.AdvertiseType.Interstitital, null);
            }
        }

        public void Initialize() {
            Load();
        }

        private void Save() {
            _dataService.SetLong(NEXT_ADV_TIME_KEY, _time);
        }

        private void Load() {
            if (_dataService.Has(NEXT_ADV_TIME_KEY)) {
                _time = _dataService.GetLong(NEXT_ADV_TIME_KEY);
            } else {
                // On the first run the next allowed time is now, so the first backpack ad depends
                // only on the other conditions.
                _time = DateTime.Now.Ticks;
                Save();
            }
        }
    }
}
