/*
 * Runs the dialog window. Open stores the dialog and rewinds to its first phrase; Show then
 * displays either the incoming-call screen or that phrase. Each Continue press calls ShowPhrase,
 * which fires a statistic for the phrase, picks the left or right panel, localizes the name and
 * text and moves the index on; the last phrase offers Close instead. Close restores interactables,
 * goes back and fires "dialogwindow.closed", the key StartDialogManager checks to release a
 * deferred dialog.
 */
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Construct.Replace.Signals;
using Dialogs.Models;
using Dialogs.Views;
using InteractableInterface;
using InteractableInterface.Signals;
using Statistics.Signals;
using Survival.Controllers;

namespace Dialogs.Managers
{
    public class DialogWindowManager : AbstractWindowManager, IOpen<Dialog>, IPopUp
    {
        private readonly DialogWindowView _view;

        private readonly Dialogs _dialogs;
        private readonly StatisticsInc _statisticsInc;
        private readonly LocalizationManager _localization;

        private readonly OnBack _onBack;
        private readonly PlayerManager _playerManager;
        private readonly InteractableManager _interactableManager;
        private readonly ReplaceSignals _replaceSignals;
        private readonly UpdateInterfaceTree _updateInterfaceTree;

        private Dialog _currentDialog;
        private int _currentPhrase;
        private bool _isLeft;
        
        public DialogWindowManager(DialogWindowView view,
            LocalizationManager localization,
            OnBack onBack,
            PlayerManager playerManager,
            Dialogs dialogs,
            StatisticsInc statisticsInc,
            ReplaceSignals replaceSignals,
            UpdateInterfaceTree updateInterfaceTree,
            InteractableManager interactableManager) : base(view)
        {
            _view = view;
            _dialogs = dialogs;
            _statisticsInc = statisticsInc;
            _localization = localization;
            _onBack = onBack;
            _playerManager = playerManager;
            _interactableManager = interactableManager;
            _replaceSignals = replaceSignals;
            _updateInterfaceTree = updateInterfaceTree;
        }

        public override void Listen()
        {
            _view.Listen(ShowPhrase, Close, TakeCall);
        }

        /// <summary>
        /// Reads _currentDialog, so Open must be called first; a telephone dialog waits for
        /// TakeCall before showing any phrase.
        /// </summary>
        public override void Show()
        {
            _replaceSignals.ResetReplace.Fire();
            _interactableManager.SetVisible(false);
            
            if (_currentDialog.Type == Enums.DialogType.Telephone)
            {
                ShowCall();
            }
            else
            {
                ShowPhrase();
            }
            
            base.Show();
        }

        private void ShowPhrase()
        {
            // Ignores presses after the last phrase, when the index already equals Count.
            if (_currentPhrase < 0 || _currentPhrase >= _currentDialog.Phrases.Count)
            {
                return;
            }
            
            var hash = $"{_currentDialog.Uid}.{_currentPhrase}.show";
            _statisticsInc.Fire(hash);
            
            var phrase = _currentDialog.Phrases[_currentPhrase];
            // Every speaker, "Player" included, needs a character entry, because its portrait is
            // read below.
            var character = _dialogs.GetCharacter(phrase.CharacterUid);
            
            string characterName;

            // Other speakers start on the left and change sides whenever the speaker changes; the
            // player is always on the right. Phrases A, B, Player, A put A left, B right, Player
            // right, then A left again, because the speaker before it differs and the flag flips
            // from false.
            if (phrase.CharacterUid != "Player")
            {
                if (_currentPhrase == 0)
                {
                    _isLeft = true;
                }
                else if (_currentDialog.Phrases[_currentPhrase - 1].CharacterUid != phrase.CharacterUid)
                {
                    _isLeft = !_isLeft;    
                }
                
                characterName = _localization.Get($"Character.{character.Name}.Name");
            }
            else
            {
                _isLeft = false;
                characterName = _playerManager.GetPlayerJson().Name;
            }

            var text = _localization.Get($"{_currentDialog.Uid}.{phrase.Uid}");

            // The index moves on before the view call: with 3 phrases, showing index 2 leaves it
            // at 3, so isLast is true and Close replaces Continue.
            var isLast = ++_currentPhrase >= _currentDialog.Phrases.Count;
            _view.ShowPanel(character.Portrait, characterName, text, _isLeft, isLast);
        }
        
        private void ShowCall()
        {
            // First throws if a telephone dialog has no non-player phrase; the call screen uses
            // the character's Icon, not its Portrait.
            var phrase = _currentDialog.Phrases.First(x => x.CharacterUid != "Player");
            var character = _dialogs.GetCharacter(phrase.CharacterUid);
            var characterName = _localization.Get($"Character.{character.Name}.Name");
            
            _view.ShowTelephone(character.Icon, characterName);
        }

        private void TakeCall()
        {
            ShowPhrase();
        }

        private void Close()
        {
            _interactableManager.SetVisible(true);
            _onBack.Fire();

            _statisticsInc.Fire("dialogwindow.closed");
            
            // Completion statistic for this dialog, keyed by its Uid.
            var hash = $"{_currentDialog.Uid}.done";
            _statisticsInc.Fire(hash);
            
            _updateInterfaceTree.Fire();
        }

        /// <summary>
        /// Resetting the index lets the same dialog play again from the start.
        /// </summary>
        public void Open(Dialog value)
        {
            _currentDialog = value;
            _currentPhrase = 0;
        }
    }
}
