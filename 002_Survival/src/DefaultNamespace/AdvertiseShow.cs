/*
 * Gates and runs interstitial, rewarded video and banner ads through AdvertiseManager, and keeps a
 * disabled flag in the data service. A video request that finds no ready ad stores a waiting flag
 * and a start time. Step, called each tick, then shows the video once it is ready, or gives up
 * after six seconds with Result.NoAdvertise. Both paths end in OnComplete, which stops the loading
 * indicator, sends impression analytics, picks a popup or alert on failure and then passes the
 * result to the caller's callback. Initialize must run before Dispose, because it looks up the
 * no-ads product whose purchase trigger Dispose removes.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui;
using Acme.Gui.Signals;
using Acme.Merchant;
using Adrvertise;
using Advertising;
using Advertising.Enums;
using Other;
using Spreadsheets.Stepables;
using Survival.Windows;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

namespace DefaultNamespace
{
    /// <summary>
    /// Ad front end: disabled flag, premium check, video wait with a timeout, impression analytics
    /// and a daily cap on the video-unavailable popup. Bought no-ads ("NoAds" in the merchant
    /// inventory) turns the ads off for good.
    /// </summary>
    public class AdvertiseShow : IInitializable, IStepable, IDisposable
    {
        /// <summary>
        /// Set on every construction, so it refers to the most recently constructed instance.
        /// </summary>
        public static AdvertiseShow instance;
        private readonly AdvertiseSplash _splash;
        private readonly AdvertiseManager _advertise;
        private readonly AnalyticsManager _analyticsManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly Transitions _transitions;
        private readonly global::Survival.Signals.TestAdvSwitch _advSwitch;
        private readonly Acme.Cloud.DataService.Interfaces.IDataService _dataService;
        private readonly Pause _pause;
        private readonly AudioMixer _audioMixer;
        private readonly Loading _loading;
        private readonly MerchantInventory _inventory;
        /// <summary>
        /// Looked up by Initialize and used as the key for the inventory trigger; null until
        /// Initialize runs.
        /// </summary>
        private Product _noAds;
        /// <summary>
        /// The callback from the latest ShowVideo; it is kept after being invoked and replaced by
        /// the next call.
        /// </summary>
        private Action<Result> _videoShowResult;
        private Action _videoShow;
        /// <summary>
        /// Placement and extra analytics value from the latest ShowVideo; CompleteVideo reads them,
        /// several ticks later when the video had to be awaited.
        /// </summary>
        private string _placeShowVideo;
        private string _addAnalyticsData;
        private bool _currentPause = true;
        /// <summary>
        /// Data-service key for the stored disabled flag, written by DisableAdvertise and read by
        /// LoadDisabledAdvetise.
        /// </summary>
        private const string ADV_SAVE_KEY = "advertise.disable";

        private bool _isAdvEnable;
        private const string ADV_COUNT_KEY = "advertise.interstitial.count";
        /// <summary>
        /// Data-service key for the serialized VideoUnavailableCounter that limits how often the
        /// unavailable popup appears.
        /// </summary>
        private const string VIDEO_UNAVAILABLE_COUNTER = "video.unavailable.counter";

        /// <summary>
        /// While true, ShowInterstitial and ShowBanner show nothing; ShowVideo does not check it.
        /// </summary>
        private bool _advDisabled;
        private float _previousVolume;
        private bool _needRemovePause;
        /// <summary>
        /// Set by ShowVideo when no video is ready; Step polls while it is set and measures the
        /// timeout from _waitingVideoTime, stored as DateTime ticks.
        /// </summary>
        private bool _isWaitingVideo;
        private long _waitingVideoTime;
        /// <summary>
        /// True from the moment an ad is requested until its completion callback runs.
        /// </summary>
        public bool IsAdvertiseShowNow;

        public AdvertiseShow(AdvertiseSplash splash, AdvertiseManager advertise,
            AnalyticsManager analyticsManager, AnalyticsRaft analyticsRaft, Transitions transition,
     global::Survival.Signals.TestAdvSwitch advSwitch, IDataService dataService, Pause pause, AudioMixer audioMixer, Loading loading,
            MerchantInventory inventory)
        {
            instance = this;
            _splash = splash;
            _advertise = advertise;
            _analyticsManager = analyticsManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transition;
            _advSwitch = advSwitch;
            _dataService = dataService;
            _pause = pause;
            _audioMixer = audioMixer;
            _loading = loading;
            _inventory = inventory;
                 
            // These subscriptions are released in Dispose.
            _advSwitch.Listen(AdvSwitch);
            _pause.Listen(OnPause);
        }

        /// <summary>
        /// Returns at once when ads are disabled or the user is premium, so onSuccess is not called
        /// then; otherwise it shows the splash over the screen, plays the ad and calls onSuccess
        /// only for Result.Success.
        /// </summary>
        public void ShowInterstitial(string place, Action onSuccess = null)
        {
            if (_advDisabled)
            {
                return;
            }
            
            if (SubscriptionManager.IsPremium)
            {
                return;
            }

            if (_splash != null)
            {
                _splash.Show();
            }
            SetPauseForIOS(true);
            IsAdvertiseShowNow = true;
            _advertise.Show(AdvertiseType.Interstitital, result =>
            {
                // The cover goes when the ad gives the focus back; an ad that never showed gives none.
                if (_splash != null)
                {
                    _splash.Hide();
                }
                IsAdvertiseShowNow = false;
                SetPauseForIOS(false);
                if (result == Result.Success && onSuccess != null)
                {
                    onSuccess();
                }
            });
        }


        
        /// <summary>
        /// Without a network it raises the NoInternet alert and returns before storing the
        /// callback, so onComplete is never called for that request; otherwise it starts the
        /// loading indicator and either shows the video at once or leaves the wait to Step.
        /// </summary>
        public void ShowVideo(string place, Action<Result> onComplete, string addAnalyticsData = null)
        {
            if (NoInternet())
            {
                _transitions.Alert.Fire("NoInternet");
                return;
            }

            _loading.Run();
            _videoShowResult = onComplete;
            _placeShowVideo = place;
            _addAnalyticsData = addAnalyticsData;
            SetPauseForIOS(true);
            
            if (!IsVideoReady())
            {
                // DateTime ticks are 100 ns units; Step divides the difference by TicksPerSecond
                // to get whole seconds.
                _waitingVideoTime = DateTime.Now.Ticks;
                _isWaitingVideo = true;
                return;
            }

            _isWaitingVideo = false;
            ShowReadyVideo();
        }

        private void ShowReadyVideo()
        {
            IsAdvertiseShowNow = true;
            _advertise.Show(AdvertiseType.Video, OnComplete);
        }

        
        /// <summary>
        /// Shared end point of a shown video and of the Step timeout; cleanup and analytics run
        /// before the caller sees the result.
        /// </summary>
        private void OnComplete(Result result)
        {
            CompleteVideo(result);
            
            // Null when ShowVideo was given no callback.
            if (_videoShowResult == null)
            {
                return;
            }
            
            _videoShowResult.Invoke(result);
        }

        /// <summary>
        /// A result other than Success, NoInternet or NoAdvertise only gets the cleanup that runs
        /// before the switch.
        /// </summary>
        private void CompleteVideo(Result result)
        {
            IsAdvertiseShowNow = false;

            if (_loading != null)
            {
                _loading.Stop();
            }
            
            SetPauseForIOS(false);

            switch (result)
            {
                case Result.Success:
                    // With extra data the place is nested: place "shop" with extra "x2" sends
                    // ad_place = {"shop": "x2"}; without extra data ad_place is just the place
                    // string.
                    if (!string.IsNullOrEmpty(_addAnalyticsData))
                    {
                        var dict = new Dictionary<string, object>
                        {
                            {
                                _placeShowVideo, _addAnalyticsData
                            }
                        };
                        _analyticsManager.Event("ad.impression.vast", new Dictionary<string, object>
                        {
                            {"ad_place", dict}
                        });
                    }
                    else
                    {
                        _analyticsManager.Event("ad.impression.vast", new Dictionary<string, object>
                        {
                            {"ad_place", _placeShowVideo}
                        });    
                    }

                    _analyticsRaft.ShowVideo();
                    break;
                case Result.NoInternet:
                    _transitions.Alert.Fire("NoInternet");
                    break;
                case Result.NoAdvertise:
                    _analyticsManager.Event("ad.impression.vast.unavailable", new Dictionary<string, object>
                    {
                        {"ad_place", _placeShowVideo}
                    });
                    
                    // The check also counts this failure toward the daily limit, so it must be
                    // called once per unavailable result.
                    if (CanShowWindowVideoUnavailable())
                    {
                        _transitions.VideoUnavailable.Fire();
                    }
                    else
                    {
                        _transitions.Alert.Fire("NoVideo");
                    }
                    break;
            }
        }
   
        
        

        /// <summary>
        /// Reads the stored flag again before each show, so a flag saved in the meantime is picked
        /// up; when ads are disabled the banner is hidden instead of shown.
        /// </summary>
        public void ShowBanner(BannerPlace place)
        {
            LoadDisabledAdvetise();

            if (_advDisabled)
            {
                HideBanner();
                return;
            }

            _advertise.ShowBanner(BannerPosition.Bottom);
        }

        public void HideBanner()
        {
            _advertise.HideBanner();
        }

        public bool IsVideoReady()
        {
            return _advertise.IsReady(AdvertiseType.Video);
        }

        public bool IsInterstitialReady()
        {
            return _advertise.IsReady(AdvertiseType.Interstitital);
        }

        /// <summary>
        /// Only video is preloaded: an interstitial returns without calling onPreload, and any
        /// other type logs an error and also returns without calling it.
        /// </summary>
        public void Preload(AdvertiseType advType, Action<Result> onPreload = null)
        {
            if (advType == AdvertiseType.Interstitital)
            {
                return;
            }
            
            
            if (advType != AdvertiseType.Video)
            {
                Debug.LogError($"тип {advType} нельзя прелоадить");
                return;
            }

            // OnPreload reports readiness analytics before the caller's callback runs.
            _advertise.Preload(advType, result =>
            {
                OnPreload(result);
                onPreload?.Invoke(result);
            });
        }

        
       

        /// <summary>
        /// Uses only Unity's reachability state, which tells whether a network route exists, not
        /// whether a server answers.
        /// </summary>
        public static bool NoInternet()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        /// <summary>
        /// The stored flag is loaded first, so an owned no-ads product is written to storage only
        /// when the flag is not already set.
        /// </summary>
        public void Initialize()
        {
            LoadDisabledAdvetise();

            _noAds = _inventory.Find("NoAds");
            // The trigger handles purchases made later; the Has check below handles one already
            // owned at startup.
            _inventory.AddTrigger(_noAds, OnNoAds);
            if (!_advDisabled && _inventory.Has(_noAds))
            {
                DisableAdvertise();
            }
        }

        /// <summary>
        /// Needs _noAds, which Initialize sets, to remove the trigger.
        /// </summary>
        public void Dispose()
        {
            _inventory.RemoveTrigger(_noAds, OnNoAds);
            _advSwitch.Unlisten(AdvSwitch);
            _pause.Unlisten(OnPause);
        }

        /// <summary>
        /// No-ads just bought: the ads go off, the banner goes away and the player is told.
        /// </summary>
        private void OnNoAds(Product product, int amount)
        {
            // Zero or negative amounts and repeat grants are ignored, so the DisableAdv popup
            // fires once per disable.
            if (amount <= 0 || _advDisabled)
            {
                return;
            }

            DisableAdvertise();
            HideBanner();
            _transitions.DisableAdv.Fire();
        }
        
        private void OnPreload(Result result)
        {
            if (result != Result.Success)
            {
                return;
            }

            _analyticsRaft.SendAdvertiseIsReady();
        }

        /// <summary>
        /// Saves at once so the flag survives a restart.
        /// </summary>
        public void DisableAdvertise()
        {
            _advDisabled = true;
            _dataService.SetBool(ADV_SAVE_KEY, _advDisabled);
            _dataService.Save();
        }

        /// <summary>
        /// Starts from false, so a missing key means ads are enabled.
        /// </summary>
        private void LoadDisabledAdvetise()
        {
            _advDisabled = false;

            if (!_dataService.Has(ADV_SAVE_KEY))
            {
                return;
            }

            _advDisabled = _dataService.GetBool(ADV_SAVE_KEY);
        }

        private void OnPause(bool current)
        {
            _currentPause = current;
        }

        private void SetPauseForIOS(bool pause)
        {
        }

        /// <summary>
        /// Writes the mixer's exposed parameter "Volume"; GetVolume reads the same parameter.
        /// </summary>
        public void SetVolume(float value)
        {
            _audioMixer.SetFloat("Volume", value);
        }

        public float GetVolume()
        {
            _audioMixer.GetFloat("Volume", out var value);
            return value;
        }


        private void AdvSwitch(bool isAdvEnable)
        {
            _isAdvEnable = isAdvEnable;
        }

        public bool IsPaused { get; private set; }
        
        /// <summary>
        /// Does nothing unless ShowVideo is waiting. It shows the video as soon as one is ready;
        /// otherwise it ends the wait as NoAdvertise once whole elapsed seconds reach 6. The
        /// division truncates, so 5.9 s counts as 5 and the timeout fires on the first step at or
        /// after 6 s.
        /// </summary>
        public void Step()
        {
            if (!_isWaitingVideo)
            {
                return;
            }

            if (IsVideoReady())
            {
                _isWaitingVideo = false;
                ShowReadyVideo();
                return;
            }

            if ((DateTime.Now.Ticks - _waitingVideoTime) / TimeSpan.TicksPerSecond >= 6)
            {
                _isWaitingVideo = false;
                OnComplete(Result.NoAdvertise);
            }
        }

        /// <summary>
        /// Returns whether the popup may show and also records the attempt; in the GameOver scene
        /// it returns false without counting.
        /// </summary>
        private bool CanShowWindowVideoUnavailable()
        {
            if (SceneManager.GetActiveScene().name == "GameOver")
            {
                return false;
            }

            // A fresh counter has TimeStamp 0, so the first call always starts a new window.
            var counter = new VideoUnavailableCounter();

            if (_dataService.Has(VIDEO_UNAVAILABLE_COUNTER))
            {
                counter = _dataService.GetObject<VideoUnavailableCounter>(VIDEO_UNAVAILABLE_COUNTER);
            }

            var unixTimeStamp = counter.TimeStamp;
            var currentTicks = DateTime.Now.Ticks;
            var oneDay = new TimeSpan(1,0,0,0);
            
            // The window begins at the first count after the previous window ran out and lasts 24
            // hours, not up to midnight.
            if (currentTicks > unixTimeStamp + oneDay.Ticks)
            {
                counter.TimeStamp = DateTime.Now.Ticks;
                counter.Counter = 0;
            }
            
            // The count rises before the limit check: calls 1 to 3 in a window return true, and
            // from call 4 on it returns false until the window runs out.
            counter.Counter++;
                
            _dataService.SetObject(VIDEO_UNAVAILABLE_COUNTER, counter);
            _dataService.Save();
                
            if (counter.Counter >= 4)
            {
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Stored with SetObject; TimeStamp holds DateTime.Now ticks marking the start of the
        /// current 24-hour window.
        /// </summary>
        [Serializable]
        private class VideoUnavailableCounter
        {
            public int Counter;
            public long TimeStamp;
        }
        
        /// <summary>
        /// Window-open signals taken from the WindowsController; Alert takes a string argument such
        /// as "NoInternet" or "NoVideo".
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertAttentionPopupManager, string> Alert;
            public readonly OpenSignal<NoAdvManager> DisableAdv;
            public readonly OpenSignal<VideoUnavailablePopup> VideoUnavailable;

            public Transitions(Acme.Gui.Controllers.WindowsController windows)
            {
                Alert = windows.Window<AlertAttentionPopupManager, string>();
                DisableAdv = windows.Window<NoAdvManager>();
                VideoUnavailable = windows.Window<VideoUnavailablePopup>();
            }
        }
    }
}
