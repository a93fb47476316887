/*
 * Runs once at launch. It records launch statistics and analytics, shows the version, bumps a
 * saved launch counter and flags whether the app version changed since the last save. A slider
 * fills over the configured pause. When the pause elapses, Update starts loading the Map scene,
 * requests an interstitial ad unless the saved purchase flags rule it out, and disables itself.
 */
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Localization.Controllers;
using Adrvertise;
using Advertising;
using Advertising.Enums;
using Survival;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.SpecialOfferModul;
using Statistics;
using Statistics.Signals;
using LoadLevelManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views
{
	public class SplashScreenView : MonoBehaviour
	{
		[SerializeField] private float _pause = 0.1f; 
		[SerializeField] private Text _labelVersion;
		[SerializeField] private Slider _loader;

		private float _time;
		private const string SAVE_VERSION = "save.version.game";
		
		private float _fill;
		
		private const string SUBSCRIPTION_KEY = "Subscription.premium";
		private const string ADV_SAVE_KEY = "advertise.disable";
		private const string IS_FIRST_RUN = "is.first.run";
		
		[Inject] private AnalyticsManager _analitics;
		[Inject] private StatisticsManager _statistics;
		[Inject] private StatisticsInc _statisticsInc;
		[Inject] private LevelManager _levelManager;

		[Inject] private Acme.Localization.Controllers.LocalizationManager _localization;
		[Inject] private PlayerManager _playerManager;
		[Inject] private StatisticsAdd _statisticsAdd;
		[Inject] private IDataService _dataService;
		[Inject] private AnalyticsRaft _analyticsRaft;
		[Inject] private AdvertiseManager _advertise;

		private void Start ()
		{
			Debug.Log("SplashScreenView");
			
			_statisticsInc.Fire("player.gameLaunch");

			if (_playerManager.IsNewPlayer)
			{
				_analitics.Event("game.session.start");
			}
			
			_analitics.Event("game.session.continue");
			
			_time = Time.time;
			_analyticsRaft.SplashScreenStart();
			// The slider's range equals the pause, so the bar is full when loading begins.
			_loader.maxValue = _pause;
			_loader.value = 0;
			_analyticsRaft.PlayerInGameRetention();
			_labelVersion.text = string.Format(_localization.Get("GameOver", "Version"), Application.version);
			
			if (_dataService.Has(SpecialOfferStarter.GAME_STARTED_COUNT) == false)
			{
				// The first launch stores 0 and each later launch adds 1, e.g. the third launch
				// stores 2.
				_dataService.SetInt(SpecialOfferStarter.GAME_STARTED_COUNT, 0);
			}
			else
			{
				_dataService.SetInt(SpecialOfferStarter.GAME_STARTED_COUNT, 
					_dataService.GetInt(SpecialOfferStarter.GAME_STARTED_COUNT) + 1);
			}

			_statisticsAdd.Fire("player.gameStart", 1);

			if (_dataService.Has("show.count.interstitial"))
			{
				_dataService.SetInt("show.count.interstitial", 0);
			}
			
			CheckUpdateGame();
		}
		

		private void CheckUpdateGame()
		{
			// Detected only if a saved version exists; a first launch stores the current one.
			if (_dataService.Has(SAVE_VERSION) && _dataService.GetString(SAVE_VERSION) != Application.version)
			{
				// IsGameUpdate holds the new version string when the version changed and "No"
				// otherwise; OldVersion is set only when it changed.
				_playerManager.IsGameUpdate = Application.version;
				_playerManager.OldVersion = _dataService.GetString(SAVE_VERSION);
				_dataService.SetString(SAVE_VERSION, Application.version);
			}
			else
			{
				_playerManager.IsGameUpdate = "No";
				_dataService.SetString(SAVE_VERSION, Application.version);
			}
		}

		/// <summary>
		/// Bought no-ads and a premium subscription, as saved, skip the interstitial.
		/// </summary>
		private void ShowInterstitial()
		{
			if (_dataService.Has(ADV_SAVE_KEY) && _dataService.GetBool(ADV_SAVE_KEY))
			{
				return;
			}

			if (_dataService.Has(SUBSCRIPTION_KEY) && _dataService.GetBool(SUBSCRIPTION_KEY))
			{
				return;
			}

			_advertise.Show(AdvertiseType.Interstitital, OnFS);
		}

		private void OnFS(Result result)
		{
			D.Plain(string.Format("fuck OnFS result = {0}", result)).Red.Log();
			
			// Any result other than Success is reported as unavailable for the splash screen
			// placement.
			if (result != Result.Success)
			{
				_analitics.Event("ad.impression.interstitial.unavailable", new Dictionary<string, object>()
				{
					{ "ad_place", "splashscreen" }
				});
			}
		}

		private void Update()
		{
			// _fill and the Time.time check both start counting from Start, so the bar and the
			// timer stay in step.
			_loader.value = _fill += Time.deltaTime;
			
			// Example: with a pause of 0.1, the first frame more than 0.1 seconds after Start
			// triggers loading.
			if (Time.time - _time > _pause)
			{
				_levelManager.LoadAsyncScene("Map");
				ShowInterstitial();
				// Disabling stops Update, so the scene load and the ad request are not repeated on
				// later frames.
				enabled = false;
			}
		}
	}
}
