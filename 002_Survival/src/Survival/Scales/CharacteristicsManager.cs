/*
 * Keeps the player's characteristics in a dictionary keyed by uid and mirrors each one into the
 * matching PlayerStatus entry. They are built either fresh from the player statuses (New) or from
 * saved data (Load); Load runs once per instance and is also triggered lazily by Change when a uid
 * is missing. Change applies a ChangesData, syncs the status and raises EffectDamage when health
 * drops. Each characteristic gets a callback that forwards its text to the CharacteristicChanged
 * signal, which EffectsManager listens to for starting and ending effects.
 */
using System.Collections.Generic;
using System.Linq;
using Save;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using System;
using Survival.Signals;
using Survival.Models;
using Survival.Controllers;
using UnityEngine;

namespace Survival.Scales
{
    public class CharacteristicsManager : ICharacteristicManager
    {
        private readonly CharacteristicsData _characteristicsData;
        private readonly CharacteristicFabric _characteristicFabric;
        private readonly CharacteristicChanged _characteristicChanged;
        private readonly PlayerStatus _playerStatus;
        private readonly CharacteristicSaveLoad _characteristicSaveLoad;
        private readonly EffectDamage _effectDamage;
        private readonly PlayerManager _playerManager;

        /// <summary>
        /// Set on the first Load call and never reset, so later Load calls return at once even
        /// after New or Clear.
        /// </summary>
        private bool _loaded;

        private Dictionary<string, ICharacteristic> _characteristics = new Dictionary<string, ICharacteristic>();

        public CharacteristicsManager(CharacteristicsData characteristicsData, CharacteristicFabric characteristicFabric,
            CharacteristicChanged characteristicChanged, PlayerStatus playerStatus,
            CharacteristicSaveLoad characteristicSaveLoad, EffectDamage effectDamage, PlayerManager playerManager)
        {
            _characteristicsData = characteristicsData;
            _characteristicFabric = characteristicFabric;
            _characteristicChanged = characteristicChanged;
            _playerStatus = playerStatus;
            _characteristicSaveLoad = characteristicSaveLoad;
            _effectDamage = effectDamage;
            _playerManager = playerManager;
        }

        public void New()
        {
            Clear();
            Create();
        }

        private void Clear()
        {
            _characteristics = new Dictionary<string, ICharacteristic>();
        }

        /// <summary>
        /// A new game starts each status at its Start value; any other respawn type keeps its
        /// current Value. The status Maximum overrides the database max. Temperature and Armor then
        /// take their database defaults.
        /// </summary>
        private void Create()
        {
            var playerFromScenario = _playerManager.GetPlayerJson().RespawnType == RespawnType.NewGame;

            foreach (var status in _playerStatus.Statuses)
            {
                var value = playerFromScenario ? status.Start : status.Value;
                AddCharacteristic(status.Uid, value, status.Maximum);
            }

            AddCharacteristic("Temperature");
            AddCharacteristic("Armor");
        }

        public void Load()
        {
            if (_loaded)
            {
                return;
            }

            // Set before loading, so the fallback New below and the lazy call from Change cannot
            // re-enter Load.
            _loaded = true;

            var datas = _characteristicSaveLoad.Load();
            // A non-empty save replaces the dictionary; an empty one falls back to a fresh build
            // through New.
            if(datas.Length>0)
            {
                Clear();
                var sharedCharacteristics = new List<string>() { "Health", "Hunger", "Thirst" };
                
                foreach (var data in datas)
                {
                    var uid = data.Uid;
                    var characteristicData = _characteristicsData.Get(uid);
                    // When the player record's ToCharacteristic flag is set, Health, Hunger and
                    // Thirst take their values from PlayerStatus and every other saved value is
                    // reset to the database value.
                    if (_playerManager.GetPlayerJson().ToCharacteristic)
                    {
                        if (sharedCharacteristics.Contains(uid))
                        {
                            if(uid == "Health")
                                data.Value = _playerStatus.Health.Value;
                            if (uid == "Hunger")
                                data.Value = _playerStatus.Hunger.Value;
                            if (uid == "Thirst")
                                data.Value = _playerStatus.Thirst.Value;
                        }
                        else
                        {
                            data.Value = characteristicData.Value;
                        }
                    }
                   
                    // The saved range is always replaced by the database range, and NotRange
                    // entries always get the database value, so only in-range values survive from
                    // the save.
                    data.Range = characteristicData.CommonRange;
                    if (characteristicData.NotRange)
                    {
                        data.Value = characteristicData.Value;
                    }

                    AddCharacteristic(data);
                }

                // The flag is cleared only after all entries are rebuilt, so it applies to a
                // single load.
                _playerManager.GetPlayerJson().ToCharacteristic = false;
            } 
            else
            {
                New();
            }
        }

        public void Save()
        {
            // An empty dictionary is not written, so it cannot overwrite an existing save with
            // nothing.
            if(_characteristics.Count>0)
                _characteristicSaveLoad.Save(_characteristics);
        }

        public void AddCharacteristic(string uid, int value)
        {
            // Guard for the private overload below, whose Dictionary.Add throws on a duplicate
            // uid.
            if (_characteristics.ContainsKey(uid))
            {
                return;
            }

            var characteristicData = _characteristicsData.Get(uid);
            characteristicData.Value = value;

            AddCharacteristic(characteristicData);
        }

        public void Change(string uid, ChangesData data)
        {
            // A missing uid triggers Load first; if the uid is still absent, the error is logged
            // and the change is dropped.
            if (!_characteristics.ContainsKey(uid))
            {
                Load();

                if (!_characteristics.ContainsKey(uid))
                {
                    Debug.LogErrorFormat("[{0}] can't find characteristic '{1}'", GetType(), uid);
                    return;
                }
            }

            // Until the tutorial is done, time-driven temperature changes are ignored; other
            // sources still apply.
            if (!Quests.EventQuestStarter.TutorialDone && uid == "Temperature" && data.Source == "Time")
            {
                return;
            }
            
            var characteristic = _characteristics[uid];
            var valueBeforeChanged = characteristic.Value;
            characteristic.Change(data);
            // Status is synced before the after-value is read, so the status already matches the
            // value compared below.
            UpdatePlayerStatus(characteristic);
            var valueAfterChanged = characteristic.Value;
            
            if(uid == "Health" && valueBeforeChanged > characteristic.Value)
            {
                // The delta is negative: health going from 80 to 65 fires -15 together with the
                // change's source.
                _effectDamage.Fire(data.Source, valueAfterChanged-valueBeforeChanged);
            }
        }

        public ICharacteristic GetCharacteristic(string uid)
        {
            if (_characteristics.ContainsKey(uid))
            {
                return _characteristics[uid];
            }

            Debug.LogErrorFormat("[{0}] can't find characteristic '{1}'", GetType(), uid);
            return null;
        }

        /// <summary>
        /// Produces one line of "Key(state):value" pairs separated by two spaces; Temperature also
        /// shows its range, e.g. "Temperature(state)[0.100]:36  ". The state name is empty when
        /// CurrentState is null.
        /// </summary>
        public string GetAllInfo()
        {
            var temperature = "Temperature";
            var builder = string.Empty;

            foreach (var characteristic in _characteristics)
            {
                var characteristicValue = characteristic.Value;
                var stateName = characteristicValue.CurrentState != null ? characteristicValue.CurrentState.Name : string.Empty;
                
                if (characteristicValue.Name == temperature)
                {
                    builder += $"{characteristic.Key}({stateName})[{characteristicValue.Min}.{characteristicValue.Max}]:{characteristicValue.Value}  ";
                    continue;
                }

                builder +=$"{characteristic.Key}({stateName}):{characteristicValue.Value}  ";
            }

            return builder;
        }

        /// <summary>
        /// Copies a saved entry's value and range into the database record before building it.
        /// </summary>
        private void AddCharacteristic(CharacteristicSaveLoad.Data data)
        {
            var characteristicData = _characteristicsData.Get(data.Uid);
            characteristicData.Value = data.Value;
            characteristicData.CommonRange = data.Range;
            AddCharacteristic(characteristicData);
        }

        /// <summary>
        /// Sets the value and only the max of the record's range; the min stays as the database has
        /// it.
        /// </summary>
        private void AddCharacteristic(string uid, int value, int max)
        {
            var characteristicData = _characteristicsData.Get(uid);
            characteristicData.Value = value;
            characteristicData.CommonRange.Max = max;
            AddCharacteristic(characteristicData);
        }

        private void AddCharacteristic(string uid)
        {
            var characteristicData = _characteristicsData.Get(uid);
            AddCharacteristic(characteristicData);
        }

        /// <summary>
        /// Dictionary.Add throws on a uid already present, so each uid may be built only once per
        /// dictionary; New and Load clear it first.
        /// </summary>
        private void AddCharacteristic(CharacteristicData data)
        {
            // The callback forwards whatever text the characteristic reports to the
            // CharacteristicChanged signal.
            var characteristic = _characteristicFabric.Create(data, OnChange => NotifyAboutChange(OnChange));
            _characteristics.Add(data.Uid, characteristic);
            UpdatePlayerStatus(characteristic);
        }

        /// <summary>
        /// Characteristics without a matching status, such as those with no entry in PlayerStatus,
        /// are skipped; otherwise both value and maximum are copied.
        /// </summary>
        private void UpdatePlayerStatus(ICharacteristic characteristic)
        {
            var status = _playerStatus.GetStatus(characteristic.Name);
            if (status == null)
            {
                return;
            }

            status.SetValue(characteristic.Value);
            status.Maximum = characteristic.Max;
        }

        private void NotifyAboutChange(string text)
        {
            _characteristicChanged.Fire(text);
        }
    }
}
