using System;
using System.Collections.Generic;
using Quests.Signals;
using Statistics.Signals;
using Zenject;

namespace Quests
{
    /// <summary>
    /// Wakes each event quest (Quest.EventStart set) when its statistics key happens. TutorialDone
    /// is where the game reads whether the tutorial is over.
    /// </summary>
    public class EventQuestStarter : IInitializable, IDisposable
    {
        public static bool TutorialDone;

        private readonly StatisticsHappened _happened;
        private readonly QuestSignals _questSignals;
        private readonly List<Quest> _quests;

        public EventQuestStarter(QuestsDatabase db, StatisticsHappened happened, QuestSignals questSignals)
        {
            _happened = happened;
            _questSignals = questSignals;
            _quests = db.GetEventQuests();
        }

        public void Initialize() => _happened.Listen(OnHappened);

        public void Dispose() => _happened.Unlisten(OnHappened);

        private void OnHappened(string key, int total)
        {
            foreach (var quest in _quests)
            {
                if (quest.EventStart == key)
                    _questSignals.Awake.Fire(quest.Uid);
            }
        }
    }
}
