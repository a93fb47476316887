/*
 * Decides when a dialog window opens. A statistic whose key matches a dialog's Event opens that
 * dialog at once, while the DialogSignals start signal arms a four-second timer that Step counts
 * with frame time. Only one window may be open at a time: a request while one is open is kept as a
 * single deferred dialog, and the "dialogwindow.closed" statistic releases it. The constructor's
 * subscriptions are dropped when the level unloads.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Construct.Replace.Signals;
using Dialogs.Models;
using Dialogs.Signals;
using LoadLevelManager.Signals;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;
using static Dialogs.Managers.StartDialogManager;

namespace Dialogs.Managers
{
    public class StartDialogManager : IStepable
    {
        public class Transitions
        {
            public Transitions(WindowsController window)
            {
                Dialog = window.Window<DialogWindowManager, Models.Dialog>();
            }

            public readonly OpenSignal<DialogWindowManager,Models.Dialog> Dialog;
        }
        
        private readonly DialogSignals _dialogSignals;
        private readonly Dialogs _dialogs;
        private readonly StatisticsHappened _statisticEvent;
        private readonly Pause _pause;
        private readonly Transitions _transitions;
        
        private readonly ScreenStateChange _stateChange;
        private readonly UnloadLevel _unloadLevel;
        /// <summary>
        /// Last screen state received; only IsPaused reads it.
        /// </summary>
        private ScreenState _state;
        
        private bool _isDialogTime;
        private Models.Dialog _dialog;
        private float _timer;
        /// <summary>
        /// Seconds from the start signal to the window opening.
        /// </summary>
        private const float TimePeriod = 4.0f;

        private bool _isDeferredDialog; // отложенный диалог (если 1ый еще не закрылся)
        private bool _isDialogWindowOpened; // открыто ли окно диалога
        /// <summary>
        /// Holds only one pending dialog; a second request while the window is open replaces the
        /// first.
        /// </summary>
        private Models.Dialog _deferredDialog;
        private bool _isPause;
        // isPause -> выкл. это у некоторых окон, чтоб не всплывали

        public StartDialogManager(
            DialogSignals dialogSignals,
            Transitions transitions,
            ScreenStateChange stateChange, 
            Dialogs dialogs, 
            StatisticsHappened statisticEvent, 
            UnloadLevel unloadLevel, 
            Pause pause)
        {
            _dialogSignals = dialogSignals;
            _transitions = transitions;
            _dialogs = dialogs;
            _statisticEvent = statisticEvent;
            _pause = pause;
            
            _stateChange = stateChange;
            _unloadLevel = unloadLevel;
            
            _unloadLevel.Listen(OnUnloadLevel);
            _dialogSignals.Start.Listen(OnStartDialog);
            _statisticEvent.Listen(VerifyStatisticsForStartDialog);
            _stateChange.Listen(OnStateChange);
            _pause.Listen(OnPause);
        }

        /// <summary>
        /// Drops every subscription the constructor made, so events after the level unloads are
        /// ignored.
        /// </summary>
        private void OnUnloadLevel()
        {
            _unloadLevel.Unlisten(OnUnloadLevel);
            _dialogSignals.Start.Unlisten(OnStartDialog);
            _statisticEvent.Unlisten(VerifyStatisticsForStartDialog);
            _stateChange.Unlisten(OnStateChange);
            _pause.Unlisten(OnPause);
        }

        private void OnPause(bool paus)
        {
            _isPause = paus;
        }

        private void VerifyStatisticsForStartDialog(string statisticsKey, int value)
        {
            // The open flag is cleared before the deferred dialog starts, so it opens now instead
            // of being deferred again.
            if (statisticsKey == "dialogwindow.closed")
            {
                _isDialogWindowOpened = false;

                if (_isDeferredDialog)
                {
                    StartDialogWindow(_deferredDialog);
                }
                
                _isDeferredDialog = false;
                
                return;
            }
            
            // Any other key counts as a dialog trigger; a key no dialog matches does nothing.
            var dialog = _dialogs.GetDialog(statisticsKey);

            if (dialog == null)
            {
                return;
            }
            
            StartDialogWindow(dialog);
        }

        private void StartDialogWindow(Models.Dialog dialog)
        {
            if (_isDialogWindowOpened)
            {
                _isDeferredDialog = true;
                _deferredDialog = dialog;
                
                return;
            }

            _isDialogWindowOpened = true;
            _transitions.Dialog.Fire(dialog);
        }

        /// <summary>
        /// True outside the Game screen state, or while Pause last reported true.
        /// </summary>
        public bool IsPaused => _state != ScreenState.Game || _isPause;

        public void Step()
        {
            // Adds up Time.deltaTime: at 0.5 s per frame the eighth step reaches 4.0 and opens the
            // dialog, then the timer goes back to 0.
            if (_isDialogTime)
            {
                _timer += Time.deltaTime;
                
                if (_timer >= TimePeriod)
                {
                    StartDialogWindow(_dialog);
                    _isDialogTime = false;
                    
                    Debug.Log($"Timer = {_timer}");
                    _timer = 0;
                }
            }
        }

        /// <summary>
        /// A new start signal replaces any pending timed dialog and restarts the count; an unknown
        /// event clears the flag and cancels the pending one.
        /// </summary>
        private void OnStartDialog(string eventUid)
        {
            _dialog = _dialogs.GetDialog(eventUid);

            _isDialogTime = _dialog != null;
            _timer = 0;
        }

        private void OnStateChange(ScreenState state)
        {
            _state = state;
        }
    }
}
