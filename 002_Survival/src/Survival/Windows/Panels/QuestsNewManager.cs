using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Quests;
using Quests.Enums;
using Statistics.Signals;
using Survival.Views.UIView;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The quest list panel: the quests in progress with their conditions; taking a completed one
    /// reports it to the ListenDone listener; "show" opens the map, where the quest's island
    /// pulses. A quest that gets completed is moved to the top and framed. It opens in the
    /// backpack window's secondary slot.
    /// </summary>
    public class QuestsNewManager : IBackpack, IPanel
    {
        public const string QuestsUid = "QuestsNew";

        /// <summary>
        /// One condition row: Count of Max done.
        /// </summary>
        public class Condition
        {
            public string Key;
            public string Icon;
            public int Count;
            public int Max;
        }

        /// <summary>
        /// One quest of the list as the panel shows it.
        /// </summary>
        public class QuestJson
        {
            public string Uid;
            public string Icon;
            public QuestState State;
            public List<Condition> Conditions;
            public Quest.Reward[] Rewards;
        }

        private readonly UINewQuestsPanel _panel;
        private readonly QuestsDatabase _db;
        private readonly StatisticsInc _statisticsInc;
        private readonly HudControlsManager.Transitions _transitions;
        private readonly OnBack _onBack;
        private readonly List<QuestEntry> _entries = new List<QuestEntry>();
        private Action<Quest> _onDone;
        private bool _isListen;

        public QuestsNewManager(UINewQuestsPanel panel, QuestsDatabase db, StatisticsInc statisticsInc,
            HudControlsManager.Transitions transitions, OnBack onBack)
        {
            _onBack = onBack;
            _transitions = transitions;
            _panel = panel;
            _db = db;
            _statisticsInc = statisticsInc;
        }

        public string Uid => QuestsUid;

        /// <summary>Quests not done yet.</summary>
        public int Count => _entries.Count(x => x.State != QuestState.Done);

        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            Draw();
        }

        public void Detach() => _panel.Detach();

        public void Listen()
        {
            _isListen = true;
            _panel.Listen(OnTake, OnShow);
        }

        public void Unlisten()
        {
            _isListen = false;
            _panel.Unlisten();
        }

        public void ListenDone(Action<Quest> onDone) => _onDone = onDone;

        public void UnlistenDone() => _onDone = null;

        public void StartQuest(QuestEntry entry)
        {
            _entries.RemoveAll(x => x.Uid == entry.Uid);
            _entries.Add(entry);
            Draw();
        }

        public void RefreshQuest(QuestEntry entry)
        {
            var index = _entries.FindIndex(x => x.Uid == entry.Uid);
            if (index < 0)
                _entries.Add(entry);
            else
                _entries[index] = entry;
            Draw();
            if (entry.State == QuestState.Completed)
                _panel.ShowQuest(_entries.FindIndex(x => x.Uid == entry.Uid));
        }

        /// <summary>
        /// A done quest stays in the list with its Done mark.
        /// </summary>
        public void DoneQuest(QuestEntry entry)
        {
            RefreshQuest(entry);
        }

        private void OnTake(int index)
        {
            if (index < 0 || index >= _entries.Count || _entries[index].State != QuestState.Completed)
                return;

            var quest = _db.Get(_entries[index].Uid);
            if (quest != null && _onDone != null)
                _onDone(quest);
        }

        /// <summary>
        /// The "show" button of an active quest is counted as "interface.quest.show.{uid}"; the
        /// backpack closes as the map opens, so the map takes taps and its close returns to the HUD.
        /// </summary>
        private void OnShow(int index)
        {
            if (index < 0 || index >= _entries.Count)
                return;
            _statisticsInc.Fire("interface.quest.show." + _entries[index].Uid);
            _onBack.Fire();
            _transitions.Map.Fire();
        }

        private void Draw()
        {
            if (_panel == null)
                return;

            _panel.Set(_entries.Select(ToJson).ToList());
            if (_isListen)
            {
                _panel.Unlisten();
                _panel.Listen(OnTake, OnShow);
            }
        }

        private QuestJson ToJson(QuestEntry entry)
        {
            var quest = _db.Get(entry.Uid);
            var conditions = new List<Condition>();
            for (var i = 0; i < entry.Conditions.Count; i++)
            {
                var max = quest != null && i < quest.Conditions.Count ? quest.Conditions[i].Value : 0;
                conditions.Add(new Condition
                {
                    Key = entry.Conditions[i].Key,
                    Icon = entry.Conditions[i].Icon,
                    Count = Math.Min((int) entry.Conditions[i].Value, max),
                    Max = max
                });
            }

            return new QuestJson
            {
                Uid = entry.Uid,
                Icon = entry.Icon,
                State = entry.State,
                Conditions = conditions,
                Rewards = quest != null ? quest.Rewards : new Quest.Reward[0]
            };
        }
    }
}
