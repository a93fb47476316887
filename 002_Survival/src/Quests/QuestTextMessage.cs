/*
 * Shows a quest's description as a text message on the first step after the quest wakes, but only
 * if the quest asks for a message and is not quiet. Awake records a pending uid. Step shows the
 * message once and clears the flag. Done or a new Awake hides any shown message and drops a
 * pending one. All four subscriptions made in Initialize are removed when the level unloads.
 */
using Quests.Signals;
using Spreadsheets.Stepables;
using Survival.Signals;
using Zenject;

namespace Quests
{
    public class QuestTextMessage : IInitializable, IStepable
    {
        private readonly QuestSignals _questSignals;
        private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;
        private readonly TextMessageSignals _message;
        private readonly QuestsDatabase _db;
        private readonly Acme.Gui.Signals.Pause _pause;
        private bool _isMessage, _isPause;
        private string _uid;

        public QuestTextMessage(QuestSignals questSignals, LoadLevelManager.Signals.UnloadLevel unloadLevel,
                                TextMessageSignals message, Acme.Gui.Signals.Pause pause, QuestsDatabase db)
        {
            _questSignals = questSignals;
            _unloadLevel = unloadLevel;
            _message = message;
            _db = db;
            _pause = pause;
        }

        public void Initialize()
        {
            _unloadLevel.Listen(Dispose);
            _pause.Listen(OnPause);
            _questSignals.Awake.Listen(OnQuestStart);
            _questSignals.Done.Listen(OnQuestDone);
        }

        private void Dispose()
        {
            _questSignals.Awake.Unlisten(OnQuestStart);
            _questSignals.Done.Unlisten(OnQuestDone);
            _unloadLevel.Unlisten(Dispose);
            _pause.Unlisten(OnPause);
        }

        private void OnPause(bool pause) => _isPause = pause;

        private void OnQuestStart(string uid)
        {
            // A new quest first drops any pending message and hides the shown one, so only the
            // latest quest's text can appear.
            _isMessage = false;
            _message.Hide.Fire();
            var quest = _db.Get(uid);
            // An unknown uid leaves nothing pending.
            if (quest == null) return;
            if (!quest.Message || quest.Quiet) return;
            _isMessage = true;
            _uid = uid;
        }

        private void OnQuestDone(string uid)
        {
            // A quest that is done before the next Step never has its message shown.
            _isMessage = false;
            _message.Hide.Fire();
        }

        /// <summary>
        /// Mirrors the last pause signal: true while the game is paused.
        /// </summary>
        public bool IsPaused => _isPause;

        public void Step()
        {
            if (_isMessage)
            {
                // The shown string is built from the uid, for example
                // "Quest.WindowInfo.Description.Quest_Swim_3". The second argument is null.
                _message.Show.Fire($"Quest.WindowInfo.Description.{_uid}", null);
                _isMessage = false;
            }
        }
    }
}
