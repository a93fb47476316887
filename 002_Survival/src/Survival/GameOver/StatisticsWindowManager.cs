/*
 * Fills the game-over statistics window. Show reads days in game, enemy kills and resources
 * collected, and picks a localized heading from the player's recorded death cause. Creature deaths
 * and hunger or thirst deaths also get a subheader hint. The values go to the view before the base
 * window shows. The view's next button is wired to OnNext, and Transitions holds the signal that
 * opens the respawn window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Adrvertise;
using LoadLevelManager;
using Save.Models;
using Survival.Controllers;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Survival.GameOver
{
    public partial class StatisticsWindowManager : AbstractWindowManager
    {
        private readonly StatisticsWindowView _view;
        private readonly LocalizationManager _localization;
        private readonly Statistics.StatisticsManager _statisticsManager;
        private readonly AnalyticsManager _analytics;
        private readonly LevelManager _levelManager;
        private readonly PlayerManager _playerManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private PlayerJson _player;
        private readonly Transitions _transitions;
        private readonly IDataService _dataService;

        public StatisticsWindowManager(
            StatisticsWindowView view,
            LocalizationManager localization,
            Statistics.StatisticsManager statisticsManager,
            AnalyticsManager analytics,
            LevelManager levelManager,
            PlayerManager playerManager,
            AnalyticsRaft analyticsRaft,
            Transitions transitions,
            IDataService dataService)
            : base(view)
        {
            _view = view;
            _localization = localization;
            _statisticsManager = statisticsManager;
            _analytics = analytics;
            _levelManager = levelManager;
            _playerManager = playerManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transitions;
            _dataService = dataService;
        }

        public override void Show()
        {
            var statistic = new List<long>();

            _player = _playerManager.GetPlayerJson();
            // The day counter defaults to 1 and is reduced by one, so a player still on the first
            // day sees 0.
            var days = _dataService.GetInt("days.in.game", 1) - 1;
            var kills = _statisticsManager.GetLocalEntry("player.enemyKills").Total;
            // Reads the same "resource.collected.all" total that CollectorController adds to.
            var resource = _statisticsManager.GetLocalEntry("resource.collected.all").Total;

            // Order matters: the view reads index 0 as days, 1 as kills and 2 as resources.
            statistic.Add(days);
            statistic.Add((long) kills);
            statistic.Add((long) resource);

            var death = _player.Death;
            // The death cause is passed as an argument to the "GameOver.Reason" text.
            var result = _localization.Get("GameOver.Reason", death);
            // Creature deaths get the weapon hint and hunger or thirst get the exhausted text; any
            // other cause leaves the subheader as it was.
            if (death == "Zombie" || death == "Crab" || death == "Spider" || death == "SpittingSpider" 
                || death == "SpiderTutorial")
            {
                var hint = _localization.Get("GameOver.WeaponHint");
                _view.SetSubheader(hint);
            }
            else if (death == "Hunger" || death == "Thirst")
            {
                var exhausted = _localization.Get("GameOver.Exhausted");
                _view.SetSubheader(exhausted);
            }

            // A death to the tutorial spider is also reported to analytics.
            if (death == "SpiderTutorial")
            {
                _analyticsRaft.OnDeathInTutorial();
            }
            
            // Upper-cases with the invariant culture, so the result does not vary with the device
            // locale.
            _view.SetHeading(result.ToUpper(CultureInfo.InvariantCulture));
            _view.Show(statistic.ToArray());

            base.Show();
        }

        public override void Listen()
        {

            _view.Listen(OnNext);
        }

        public class Transitions
        {
            public readonly OpenSignal<RespawnWindowManager> Respawn;

            /// <summary>
            /// Built by injection; the respawn window's open signal is resolved once here.
            /// </summary>
            [Inject]
            public Transitions(WindowsController window)
            {
                Respawn = window.Window<RespawnWindowManager>();
            }
        }

        /// <summary>
        /// Hands a fixed store address to Application.OpenURL.
        /// </summary>
        private static void RateUs()
        {
            Application.OpenURL("market://details?id=com.example.app");
        }
    }
}
