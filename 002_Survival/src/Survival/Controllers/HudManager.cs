using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Advertising.Enums;
using DefaultNamespace;
using Spreadsheets.Stepables;
using Survival.Models;
using Survival.Scales;
using Survival.Scales.DataBase;
using Survival.Scales.Statuses;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Widgets.Enums;
using Survival.Widgets.UI.Button;
using Survival.Windows;
using Survival.Windows.Panels;
using Zenject;

namespace Survival.Controllers
{
    /// <summary>
    /// The HUD: attaches every IHud panel of the scene to the HUD's panel area, then listens to
    /// them and to the status alerts; on the way out it stops listening and detaches them. It
    /// keeps the status bar up to date: the statuses each step, the level and experience (an
    /// enemy's death adds its experience), the dublons and the running processes; a restore
    /// button shows a video that adds the status's regenerate amount. A status falling to one of
    /// its alert steps (percent of its maximum) shows its bar; one that never drains by itself
    /// (health) hides again when it climbs back over its first step. The status bar's processes
    /// and bank buttons open the bank. The rating is the player's place in the leaderboard, drawn
    /// again each time experience is gained. The ad banner shows below the HUD while it is up.
    /// </summary>
    public class HudManager : IInitializable, IDisposable, IStepable
    {
        private readonly List<IHud> _panels;
        private readonly HudPanelView _view;
        private readonly StatusManager _status;
        private readonly UIHudStatusBar _statusBar;
        private readonly PlayerStatus _playerStatus;
        private readonly PlayerManager _player;
        private readonly ProcessesManager _processes;
        private readonly AddExpirience _addExpirience;
        private readonly Pause _pause;
        private readonly ScreenStateChange _screenState;
        private readonly AdvertiseShow _advertise;
        private readonly CharacteristicsManager _characteristics;
        private readonly Settings _settings;
        private readonly StatusSignals _statusSignals;
        private readonly StatusesSettings _statusesSettings;
        private readonly Transitions _transitions;
        private readonly Leaderboard _leaderboard;
        private int _rating;
        private bool _isPause;
        private bool _isPlayerScreen = true;

        public HudManager(List<IHud> panels, HudPanelView view, StatusManager status, UIHudStatusBar statusBar,
            PlayerStatus playerStatus, PlayerManager player, ProcessesManager processes, AddExpirience addExpirience,
            Pause pause, ScreenStateChange screenState, AdvertiseShow advertise, CharacteristicsManager characteristics,
            Settings settings, StatusSignals statusSignals, StatusesSettings statusesSettings, Transitions transitions,
            Leaderboard leaderboard)
        {
            _leaderboard = leaderboard;
            _transitions = transitions;
            _statusSignals = statusSignals;
            _statusesSettings = statusesSettings;
            _panels = panels;
            _view = view;
            _status = status;
            _statusBar = statusBar;
            _playerStatus = playerStatus;
            _player = player;
            _processes = processes;
            _addExpirience = addExpirience;
            _pause = pause;
            _screenState = screenState;
            _advertise = advertise;
            _characteristics = characteristics;
            _settings = settings;
        }

        public bool IsPaused => false;

        public void Initialize()
        {
            _panels.ForEach(p => p.Attach(_view.transform));
            _panels.ForEach(p => p.Listen());
            _status.Listen();
            _statusBar.Listen(OnRestore);
            _statusBar.ListenButtonProcesses(_transitions.Bank.Fire, _transitions.Bank.Fire, _transitions.Bank.Fire);
            _addExpirience.Listen(OnExpirience);
            _pause.Listen(OnPause);
            _screenState.Listen(OnScreenState);
            ShowLevel();
            LoadRating();
            _advertise.ShowBanner(BannerPlace.Hud);
        }

        public void Dispose()
        {
            _advertise.HideBanner();
            _screenState.Unlisten(OnScreenState);
            _pause.Unlisten(OnPause);
            _addExpirience.Unlisten(OnExpirience);
            _statusBar.Unlisten();
            _status.Unlisten();
            _panels.ForEach(p => p.Unlisten());
            _panels.ForEach(p => p.Detach());
        }

        public void Step()
        {
            _statusBar.Refresh(_playerStatus, _rating, _isPause, _isPlayerScreen);
            _statusBar.SetDublons(_player.GetPlayerJson().Dublon);
            _statusBar.SetProcesses(_processes.Count, ProcessesManager.Limit);
            foreach (var status in _playerStatus.Statuses.OfType<Status>())
            {
                CheckAlerts(status);
            }
        }

        /// <summary>
        /// CurrentAlertStep is the next alert the status may fall to; each one reached shows the
        /// bar and moves on to the next.
        /// </summary>
        private void CheckAlerts(Status status)
        {
            var settings = _statusesSettings.Settings.FirstOrDefault(s => s.Uid == status.Uid);
            if (settings == null || settings.Alerts == null || settings.Alerts.Length == 0)
                return;

            if (status.CurrentAlertStep < settings.Alerts.Length && status.Normalized() <= status.CurrentAlertNormilized())
            {
                status.CurrentAlertStep++;
                _statusSignals.Show.Fire(status.Uid);
            }
            else if (status.CurrentAlertStep > 0 && status.Normalized() > settings.Alerts[status.CurrentAlertStep - 1] / 100f)
            {
                status.CurrentAlertStep--;
                if (status.CurrentAlertStep == 0 && settings.Decreasing == 0)
                    _statusSignals.Hide.Fire(status.Uid);
            }
        }

        /// <summary>
        /// Experience fills the bar towards the next level; a full bar raises the level, and what
        /// is left over counts towards the one after.
        /// </summary>
        private void OnExpirience(int amount)
        {
            var player = _player.GetPlayerJson();
            player.Expirience += amount;
            while (player.Expirience >= NextLevel(player.Level))
            {
                player.Expirience -= NextLevel(player.Level);
                player.Level++;
            }

            _player.Save();
            _statusBar.ShowExpirience("+" + amount);
            ShowLevel();
            LoadRating();
        }

        /// <summary>
        /// The status bar's rating is the player's row in a leaderboard drawn around their score:
        /// all the experience they gathered (the levels passed and the experience towards the next).
        /// </summary>
        private void LoadRating()
        {
            var player = _player.GetPlayerJson();
            _leaderboard.Load(_settings.LeaderboardCount, _settings.ExpiriencePerLevel * player.Level * (player.Level + 1) / 2 + player.Expirience);
            _rating = _leaderboard.Entries.First(e => e.User).Position;
        }

        private int NextLevel(int level)
        {
            return _settings.ExpiriencePerLevel * (level + 1);
        }

        private void ShowLevel()
        {
            var player = _player.GetPlayerJson();
            _statusBar.SetLevel(player.Level);
            _statusBar.SetProgress((float) player.Expirience / NextLevel(player.Level));
        }

        private void OnRestore(RestoringType type, UISimpleButton button)
        {
            var status = _playerStatus.GetStatus(type.ToString());
            _advertise.ShowVideo("restoring", result =>
            {
                if (result != Result.Success) return;
                _characteristics.Change(status.Uid, new ChangesData(EffectType.up, int.MaxValue, status.Regenerate, string.Empty));
            }, status.Uid.ToLower());
        }

        private void OnPause(bool pause)
        {
            _isPause = pause;
        }

        private void OnScreenState(ScreenState state)
        {
            _isPlayerScreen = state == ScreenState.Viewport;
        }

        [Serializable]
        public class Settings
        {
            /// <summary>Experience to reach level 1; each next level asks this much more.</summary>
            public int ExpiriencePerLevel = 100;
            /// <summary>Rows of other players in the leaderboard the rating is drawn from.</summary>
            public int LeaderboardCount = 20;
        }

        public class Transitions
        {
            public readonly OpenSignal<BankManager> Bank;

            public Transitions(WindowsController window)
            {
                Bank = window.Window<BankManager>();
            }
        }
    }
}
