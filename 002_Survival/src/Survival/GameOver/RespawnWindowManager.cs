/*
 * Builds the game-over respawn window from the respawn settings and shows the player's dublon
 * balance. Entry i of the settings fills button i and panel i in the view. A button press asks the
 * dublon signal to take that entry's cost, with two callbacks: one saves the chosen kind and
 * reloads the Game scene, the other marks the button blocked for dublons. The video action gets
 * ShowDublons as its callback so that the balance can be drawn again.
 */
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Dublons.Signals;
using LoadLevelManager;
using Survival.Controllers;
using Survival.Models;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;

namespace Survival.GameOver
{
    /// <summary>
    /// After death: one button per respawn kind of StatusesSettings, each with its dublon cost and
    /// the statuses it restores. Paying saves the kind in the player's save and starts the game again.
    /// </summary>
    public class RespawnWindowManager : AbstractWindowManager
    {
        /// <summary>
        /// Scene that LoadAsyncScene loads once a respawn is paid for.
        /// </summary>
        private const string GameScene = "Game";

        private readonly RespawnWindowView _view;
        private readonly StatusesSettings _settings;
        private readonly PlayerManager _player;
        private readonly DublonSignals _dublons;
        private readonly LevelManager _levelManager;
        private readonly LocalizationManager _localization;
        private readonly RegularIAPsManager _regularIAPs;

        public RespawnWindowManager(RespawnWindowView view, StatusesSettings settings, PlayerManager player,
            DublonSignals dublons, LevelManager levelManager, LocalizationManager localization, RegularIAPsManager regularIAPs)
            : base(view)
        {
            _view = view;
            _settings = settings;
            _player = player;
            _dublons = dublons;
            _levelManager = levelManager;
            _localization = localization;
            _regularIAPs = regularIAPs;
        }

        public override void Show()
        {
            // OnButton later reads this same array by the index the view reports, so button i and
            // panel i must stay tied to entry i.
            var respawns = _settings.RespawnsSettings;
            for (var i = 0; i < respawns.Length; i++)
            {
                var respawn = respawns[i];
                var type = respawn.Type.ToString();
                _view.SetButton(i, respawn.DublonCost);
                // Health is a fraction shown as a truncated percent: 0.75 gives "75%" and 0.999
                // gives "99%". The text keys come from the kind's enum name, so they take the form
                // "<Type>.Inventory" and "<Type>.Chest" in the "Respawn" domain.
                _view.SetPanel(i, respawn.Hunger, respawn.Thirst, (int) (respawn.Health * 100) + "%",
                    _localization.Get("Respawn", type + ".Inventory"), _localization.Get("Respawn", type + ".Chest"));
            }

            // Balance is set before base.Show so the window opens with the current count.
            ShowDublons();
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnButton, () => _regularIAPs.OnVideo(ShowDublons));
        }

        private void ShowDublons()
        {
            _view.SetPlayerDublon((int) _player.GetPlayerJson().Dublon);
        }

        private void OnButton(int index)
        {
            var respawn = _settings.RespawnsSettings[index];
            // The first callback respawns with this entry, the second blocks the button for lack
            // of dublons, and the last argument tags the spend as "respawn.<Type>".
            _dublons.DublonSubtract.Fire(respawn.DublonCost, () => Respawn(respawn),
                () => _view.BlockedButton(ButtonWithCost.CostType.Dublons), "respawn." + respawn.Type);
        }

        private void Respawn(StatusesSettings.Respawn respawn)
        {
            var player = _player.GetPlayerJson();
            player.RespawnType = respawn.Type;
            player.ToCharacteristic = true;
            // The choice is saved before the scene loads, so the reloaded Game scene can read
            // RespawnType and ToCharacteristic from the save.
            _player.Save();
            _levelManager.LoadAsyncScene(GameScene);
        }
    }
}
