/*
 * Decides when to offer the special-offer window and its HUD icon. The constructor subscribes to
 * quest starts and starts a game timer of DELAY_BEFORE_SHOW; when EndGameTimer reports that
 * timer's id, the handler unsubscribes, offers the icon and, if CheckNeedShow allows a window,
 * fires a window transition and appends today to a saved DailyShow. State persists in IDataService
 * under the purchase, start-count and daily keys, which limit the window to MAX_DAY_SHOW distinct
 * days, once a day. BuyOffer records the purchase, after which CheckNeedShow refuses both icon and
 * window.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Adrvertise;
using Construct.Replace.Signals;
using DefaultNamespace;
using DefaultNamespace.NewYear;
using Quests;
using Quests.Signals;
using Statistics;
using Survival.Controllers;
using Survival.Islands.View;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using UnityEngine;
using Acme.Utils;
using Installers;
using Save;
using Survival.Islands.View.Windows.View;

namespace Survival.SpecialOfferModul
{
    public class SpecialOfferStarter
    {
        /// <summary>
        /// Saved-data key read as the count of game starts; a missing key counts as zero.
        /// </summary>
        public static string GAME_STARTED_COUNT = "game.started.count";
        /// <summary>
        /// Saved-data key whose presence alone marks the offer as bought; its value is never read
        /// here.
        /// </summary>
        public static string OFFER_PURCHASED = "specialoffer.purchased";

        private const float DELAY_BEFORE_SHOW = 2.5f;
        /// <summary>
        /// Upper bound on recorded show days; once Days holds this many entries the window is no
        /// longer offered.
        /// </summary>
        private const int MAX_DAY_SHOW = 10;
        private const string DAILY_SAVE = "daily.specialoffer";
        private const string SHOW_SAVE = "new.year.sequence";

        /// <summary>
        /// Starts empty and is replaced by the saved copy only when CheckNeedShow finds the daily
        /// key.
        /// </summary>
        private DailyShow _dailyShow = new DailyShow();
        private readonly GameTimer _gameTimer;
        private readonly EndGameTimer _endGameTimer;
        private readonly IDataService _dataService;
        private readonly Transitions _transitions;
        private readonly SpecialOfferIconManager _specialOfferIconManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly QuestStepStart _questStart;
        private readonly ReplaceSignals _replaceSignals;
        private readonly StatisticsManager _statistics;
        private int _specialOfferTimer;

        public SpecialOfferStarter(GameTimer gameTimer, 
            EndGameTimer endGameTimer, 
            IDataService dataService,
            Transitions transitions, 
            SpecialOfferIconManager specialOfferIconManager, AnalyticsRaft analyticsRaft, ReplaceSignals replaceSignals, StatisticsManager statistics, QuestStepStart questStart)
            {
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            _dataService = dataService;
            _transitions = transitions;
            _specialOfferIconManager = specialOfferIconManager;
            _analyticsRaft = analyticsRaft;
            _questStart = questStart;
            _replaceSignals = replaceSignals;
            _statistics = statistics;
            _questStart.Listen(OnQuestStart);
            Run();
        }

        private void Run()
        {
            ShowWindow();
        }

        private void ShowWindow()
        {
            // StartWithoutSave returns the id that EndTimerSpecialOffer compares against to
            // recognise this delay.
            _specialOfferTimer = _gameTimer.StartWithoutSave(DELAY_BEFORE_SHOW, true, false);
            _endGameTimer.Listen(EndTimerSpecialOffer);
        }

        private void EndTimerSpecialOffer(int id)
        {
            // Timer ends with any other id are ignored, so only this delay triggers the offer.
            if (id != _specialOfferTimer)
                return;

            // Unsubscribing here makes the handler run once per starter.
            _endGameTimer.Unlisten(EndTimerSpecialOffer);
            // The icon is offered before the window check, so it can appear on days the window is
            // skipped.
            ShowButton();

            if (!CheckNeedShow(CheckType.Window))
                return;

            if (IsNewYear())
            {
                OpenNewYear();
            }
            else
            {
                OpenSpecialOffer();
            }

            // Reached only after the window check passes, so each saved entry marks one day that
            // check passed.
            SaveEventsShow();
        }

        private void OpenWindow()
        {
            if (!IsNeedOpen())
                return;
            _replaceSignals.ResetReplace.Fire();
            if (IsNewYear())
                _transitions.NewYear.Fire();
        }

        private void OpenNewYear()
        {
            if (DateTime.Now.Ticks >= NewYearWindowManager.EndDate().Ticks)
                return;
            _replaceSignals.ResetReplace.Fire();
            _transitions.NewYear.Fire();
        }

        private void OpenSpecialOffer()
        {
            _replaceSignals.ResetReplace.Fire();
            _transitions.SpecialOffer.Fire();
        }
        
        private bool IsNewYear()
        {
            return DateTime.Now.Ticks >= NewYearWindowManager.EndDate().Ticks && false;
        }

        private bool IsNeedOpen()
        {
            return !_gameTimer.IsPause 
                   && (GameObject.FindObjectOfType<SwimIslandWindow>() == null || !GameObject.FindObjectOfType<SwimIslandWindow>().isActiveAndEnabled) 
                   && (GameObject.FindObjectOfType<Shading>() == null || !GameObject.FindObjectOfType<Shading>().isActiveAndEnabled);
        }

        private bool CheckNeedShow(CheckType checkType)
        {
            // Sandbox games never get the icon or the window.
            if (SaveGameManager.SandboxEnabled)
                return false;
            
            if (IsOfferPurchased())
                return false;

            if (checkType == CheckType.Button)
                return EventQuestStarter.TutorialDone;
            
            // A start count below 1, including a missing key, means no window.
            if (GetGameStart() < 1)
            {
                return false;
            }

            // Nothing saved under the daily key yet, so the window is offered without loading.
            if (!_dataService.Has(DAILY_SAVE))
            {
                return true;
            }

            LoadEventsShow();
            // Example: saved Days holding 3 entries, none matching today's day and month, gives
            // true; a 10th entry or one from today gives false.
            return _dailyShow.Days.Count < MAX_DAY_SHOW && !_dailyShow.IsTodayShow();
        }
        
        private void SaveEventsShow()
        {
            // Appends the current day and month and saves at once, so the limit holds across
            // restarts.
            _dailyShow.Days.Add(new Date());
            _dataService.SetObject(DAILY_SAVE, _dailyShow);
            _dataService.Save();
        }

        private void LoadEventsShow()
        {
            _dailyShow = _dataService.GetObject<DailyShow>(DAILY_SAVE);
        }

        private int GetGameStart()
        {
            if (_dataService.Has(GAME_STARTED_COUNT))
                return _dataService.GetInt(GAME_STARTED_COUNT);
            return 0;
        }

        private bool IsOfferPurchased()
        {
            return _dataService.Has(OFFER_PURCHASED);
        }

        private void ShowButton()
        {
            if (CheckNeedShow(CheckType.Button))
                _specialOfferIconManager.ListenButton(OpenSpecialOffer,OpenNewYear);
        }

        private void OnQuestStart(string quest, int index)
        {
            // After the tutorial, each quest start re-offers the icon while the button check still
            // passes.
            if (EventQuestStarter.TutorialDone && CheckNeedShow(CheckType.Button))
                _specialOfferIconManager.ListenButton(OpenSpecialOffer,OpenNewYear);
        }
        
        public void BuyOffer()
        {
            _dataService.SetBool(OFFER_PURCHASED, true);
            // With a null click callback, icon presses reaching OnClick do nothing; the new-year
            // callback stays stored.
            _specialOfferIconManager.ListenButton(null,OpenNewYear);
        }

        [Serializable]
        private class DailyShow
        {
            public List<Date> Days = new List<Date>();

            public bool IsTodayShow()
            {
                Date now = new Date();
                // Only day and month are compared, so a show on the same date in an earlier year
                // counts as today.
                return Days != null && Days.Exists(x => x.Day == now.Day && x.Month == now.Month);
            }
        }

        [Serializable]
        private class Date
        {
            public int Day;
            public int Month;

            /// <summary>
            /// Captures the current local day and month, so new Date() means today.
            /// </summary>
            public Date()
            {
                Day = DateTime.Now.Day;
                Month = DateTime.Now.Month;
            }
        }

        /// <summary>
        /// Selects the rules CheckNeedShow applies: Window adds the start-count and daily limits,
        /// Button needs only the finished tutorial.
        /// </summary>
        private enum CheckType
        {
            Window,
            Button
        }

        public class Transitions
        {
            public readonly OpenSignal<SpecialOfferManager> SpecialOffer;
            public readonly OpenSignal<NewYearWindowManager> NewYear;

            public Transitions(WindowsController window)
            {
                SpecialOffer = window.Window<SpecialOfferManager>();
                NewYear = window.Window<NewYearWindowManager>();
            }
        }
    }
}
