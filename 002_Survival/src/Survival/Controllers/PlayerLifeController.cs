using System;
using DefaultNamespace.Survival.GameOver;
using Survival.Models;
using Survival.Scales;
using Survival.Scales.DataBase;
using Survival.Signals;
using Zenject;

namespace Survival.Controllers
{
    /// <summary>
    /// The player's life in the raft scene. At start: after a respawn (the save asks for the
    /// transfer) the statuses take the respawn kind's values, then the characteristics load from
    /// the save (or start new); at the end they are saved. An enemy's Damage lowers the health;
    /// a health loss that leaves no health
    /// fires Die with its source, and Die writes the cause into the player's save, counts the
    /// items kept for the game over and loads the GameOver scene.
    /// </summary>
    public class PlayerLifeController : IInitializable, IDisposable
    {
        private const string GameOverScene = "GameOver";

        private readonly CharacteristicsManager _characteristics;
        private readonly PlayerStatus _status;
        private readonly StatusesSettings _settings;
        private readonly PlayerManager _player;
        private readonly Damage _damage;
        private readonly EffectDamage _effectDamage;
        private readonly Die _die;
        private readonly Loading _loading;
        private readonly ScoreItemsForGameOver _scoreItems;
        private bool _dead;

        public PlayerLifeController(CharacteristicsManager characteristics, PlayerStatus status, StatusesSettings settings,
            PlayerManager player, Damage damage, EffectDamage effectDamage, Die die, Loading loading,
            ScoreItemsForGameOver scoreItems)
        {
            _scoreItems = scoreItems;
            _characteristics = characteristics;
            _status = status;
            _settings = settings;
            _player = player;
            _damage = damage;
            _effectDamage = effectDamage;
            _die = die;
            _loading = loading;
        }

        public void Initialize()
        {
            var player = _player.GetPlayerJson();
            if (player.ToCharacteristic)
            {
                // Respawn.Health is the share of the maximum health the player comes back with.
                var respawn = _settings.GetRespawn(player.RespawnType);
                _status.Health.SetValue((int) (respawn.Health * _status.Health.Maximum));
                _status.Hunger.SetValue(respawn.Hunger);
                _status.Thirst.SetValue(respawn.Thirst);
            }

            _characteristics.Load();
            _damage.Listen(OnDamage);
            _effectDamage.Listen(OnEffectDamage);
            _die.Listen(OnDie);
        }

        public void Dispose()
        {
            _damage.Unlisten(OnDamage);
            _effectDamage.Unlisten(OnEffectDamage);
            _die.Unlisten(OnDie);
            _characteristics.Save();
        }

        /// <summary>
        /// A hit from an enemy takes its damage off the player's health, as a status effect does;
        /// the armour worn (the Armor characteristic, in percent) takes its share of the hit first.
        /// </summary>
        private void OnDamage(string source, int damage)
        {
            var armor = UnityEngine.Mathf.Clamp(_characteristics.GetCharacteristic("Armor").Value, 0, 100);
            var taken = UnityEngine.Mathf.CeilToInt(damage * (100 - armor) / 100f);
            _characteristics.Change(PlayerStatus.HEALTH, new ChangesData(EffectType.down, 0, taken, source));
        }

        private void OnEffectDamage(string source, int amount)
        {
            if (_dead || _status.Health.Value > 0)
            {
                return;
            }

            _dead = true;
            _die.Fire(source);
        }

        private void OnDie(string cause)
        {
            _player.GetPlayerJson().Death = cause;
            _scoreItems.ScoreQuantity();
            _player.Save();
            _loading.LoadScene(GameOverScene);
        }
    }
}
