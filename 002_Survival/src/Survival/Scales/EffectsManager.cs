/*
 * Connects the characteristic change signal to effect lifetimes. Each signal text first starts the
 * effect registered for it and then ends effects that accept it; in sandbox mode signals are
 * ignored. Changes that effects request go to the characteristic manager unless settings pause is
 * on. Subscriptions are made in the constructor and released in Dispose.
 */
using Acme.Gui.Signals;
using Survival.Scales.DataBase;
using Survival.Signals;
using System;
using Survival.Scales.Interfaces;

namespace Survival.Scales
{
    public class EffectsManager : IDisposable
    {
        private readonly EffectsData _effectsData;
        private readonly CharacteristicChanged _characteristicChanged;
        private readonly EffectFabric _effectFabric;
        private readonly ICharacteristicManager _characteristicsManager;
        private readonly PauseSettings _pauseSettings;
        private readonly Pause _pause;

        private bool _isPauseSettings;
        private bool _isPause;

        public EffectsManager(EffectsData effectsData, CharacteristicChanged characteristicChanged,
            EffectFabric effectFabric, ICharacteristicManager characteristicsManager,
            PauseSettings pauseSettings,
            Pause pause)
        {
            _effectsData = effectsData;
            _characteristicChanged = characteristicChanged;
            _effectFabric = effectFabric;
            _characteristicsManager = characteristicsManager;
            _pauseSettings = pauseSettings;
            _pause = pause;
            _pause.Listen(OnPause);
            _pauseSettings.Listen(OnPauseSettings);
            // Characteristics fire this signal through their change callback, so effects react to
            // characteristic state text.
            _characteristicChanged.Listen(OnSignal);
        }

        private void OnPause(bool isPause)
        {
            _isPause = isPause;
        }

        private void OnPauseSettings(bool isPause)
        {
            _isPauseSettings = isPause;
        }

        private void OnSignal(string message)
        {
            if (Save.SaveGameManager.SandboxEnabled)
            {
                return;
            }
            
            ActivateEffect(message);
            // Runs after activation, so effects created for this signal are also offered the same
            // signal to end on.
            DeactivateEffect(message);
        }

        private void ActivateEffect(string signal)
        {
            var effect = _effectsData.GetOnStart(signal);
            if (effect == null)
            {
                return;
            }

            _effectFabric.Create(effect, Change);
        }

        private void DeactivateEffect(string signal)
        {
            _effectFabric.DeactivateEffect(signal);
        }

        private void Change(string characteristic, ChangesData data)
        {
            // While the settings pause is on, requested changes are dropped, not queued.
            if (_isPauseSettings)
            {
                return;
            }
            
            _characteristicsManager.Change(characteristic, data);
        }
        
        public void ClearAll()
        {
            _effectFabric.ClearAll();
        }

        public void Dispose()
        {
            // Undoes the three subscriptions made in the constructor.
            _characteristicChanged.Unlisten(OnSignal);
            _pauseSettings.Unlisten(OnPauseSettings);
            _pause.Unlisten(OnPause);
        }
    }
}
