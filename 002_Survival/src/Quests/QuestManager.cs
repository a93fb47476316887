using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Assets.Scripts.Quests;
using DefaultNamespace.Survival.StopTraining;
using Observer;
using Observer.Models;
using Quests.Conditions;
using Quests.Enums;
using Quests.Signals;
using Statistics;
using Statistics.Signals;
using Survival.Signals;
using Things.Models;
using Zenject;

namespace Quests
{
    /// <summary>
    /// Runs the quests: a QuestAwake starts one from the QuestsDatabase (and names it in the
    /// "QuestStartUid" observer), each happening of a condition's statistics key counts what it
    /// added to the key's total, a quest whose conditions are all met is Completed, and taking it in
    /// the quest list gives its rewards and makes it Done; done quests stay in the list, so they do
    /// not start again. A condition asset (e.g. "Consume") counts one for the key of its name each
    /// time it completes. Progress is saved under "Quests".
    /// </summary>
    public class QuestManager : IInitializable, ITickable, IDisposable
    {
        /// <summary>
        /// Progress of a quest, one entry per condition.
        /// </summary>
        public class Progress
        {
            public StepProgress[] Steps;
        }

        private const string SaveKey = "Quests";

        private readonly QuestsDatabase _db;
        private readonly QuestSignals _signals;
        private readonly StatisticsHappened _happened;
        private readonly QuestStarter _starter;
        private readonly IDataService _service;
        private readonly AddItem _addItem;
        private readonly Items _items;
        private readonly StatisticsManager _statistics;
        private readonly StopTrainingManager _stopTraining;
        private readonly AbstractCondition[] _conditions;
        private readonly DiContainer _di;
        private readonly Observable<string> _questUid;
        private readonly List<QuestEntry> _entries = new List<QuestEntry>();
        /// <summary>Last known total of each statistics key a condition counts.</summary>
        private readonly Dictionary<string, int> _totals = new Dictionary<string, int>();
        /// <summary>Loaded quests in progress whose step starts again once the scene runs.</summary>
        private readonly List<QuestEntry> _resumed = new List<QuestEntry>();

        public QuestManager(QuestsDatabase db, QuestSignals signals, StatisticsHappened happened,
            QuestStarter starter, IDataService service, AddItem addItem, Items items,
            StatisticsManager statistics, ObserverManager observerManager, StopTrainingManager stopTraining,
            AbstractCondition[] conditions, DiContainer di)
        {
            _conditions = conditions;
            _di = di;
            _stopTraining = stopTraining;
            _statistics = statistics;
            _questUid = (Observable<string>) observerManager.GetObserver<string>("QuestStartUid");
            _db = db;
            _signals = signals;
            _happened = happened;
            _starter = starter;
            _service = service;
            _addItem = addItem;
            _items = items;
        }

        public void Initialize()
        {
            // Rewards carry their Item (icon, kind) for the quest list.
            _db.Inject(_items);
            var saved = _service.GetObject<QuestsJson>(SaveKey);
            if (saved != null && saved.Quests != null)
                _entries.AddRange(saved.Quests.Select(x => new QuestEntry(x)).Where(x => _db.Get(x.Uid) != null));

            if (Main != null)
                _questUid.Value = Main.Uid;
            foreach (var entry in _entries)
            {
                Remember(entry);
                _starter.RefreshQuest(entry, Main);
                if (entry.State == QuestState.Active)
                    _resumed.Add(entry);
            }

            _signals.Awake.Listen(StartQuest);
            _happened.Listen(OnHappened);
            _starter.Listen(OnTake);
            foreach (var condition in _conditions)
            {
                _di.Inject(condition);
                condition.Initialize();
            }
        }

        public void Tick()
        {
            foreach (var entry in _resumed)
                _signals.QuestStepStart.Fire(entry.Uid, CurrentStep(_db.Get(entry.Uid), entry));
            _resumed.Clear();

            foreach (var condition in _conditions)
            {
                if (!condition.IsComplete())
                    continue;
                condition.Destroy();
                Count(condition.name, 1);
                condition.Initialize();
            }
        }

        public void Dispose()
        {
            foreach (var condition in _conditions)
                condition.Destroy();
            _signals.Awake.Unlisten(StartQuest);
            _happened.Unlisten(OnHappened);
            _starter.Unlisten();
        }

        /// <summary>
        /// Steps of a started quest, or of a quest not started yet (all at 0); no steps for an
        /// unknown uid.
        /// </summary>
        public Progress GetQuestProgress(string uid)
        {
            var quest = _db.Get(uid);
            if (quest == null)
                return new Progress {Steps = new StepProgress[0]};

            var entry = _entries.FirstOrDefault(x => x.Uid == uid);
            var steps = new StepProgress[quest.Conditions.Count];
            for (var i = 0; i < steps.Length; i++)
            {
                var need = quest.Conditions[i].Value;
                var now = entry == null || i >= entry.Conditions.Count ? 0 : (int) entry.Conditions[i].Value;
                steps[i] = new StepProgress(quest.Conditions[i].Key, Math.Min(now, need), need, now >= need);
            }

            return new Progress {Steps = steps};
        }

        /// <summary>
        /// The oldest quest in progress backs the HUD button.
        /// </summary>
        private QuestEntry Main => _entries.FirstOrDefault(x => x.State != QuestState.Done);

        private void StartQuest(string uid)
        {
            var quest = _db.Get(uid);
            if (quest == null || _entries.Any(x => x.Uid == uid))
                return;

            var entry = new QuestEntry(quest, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            _entries.Add(entry);
            Remember(entry);
            Save();
            _questUid.Value = uid;
            _starter.AddQuestToWindow(entry, Main);
            // A training quest asks first whether to go on with the training.
            _stopTraining.Start(quest);
            _signals.Start.Fire(uid);
            _signals.QuestStepStart.Fire(uid, 0);
        }

        private void OnHappened(string key, int total)
        {
            var amount = _totals.TryGetValue(key, out var last) ? total - last : 0;
            _totals[key] = total;
            if (amount > 0)
                Count(key, amount);
        }

        private void Count(string key, int amount)
        {
            foreach (var entry in _entries.ToArray())
            {
                if (entry.State != QuestState.Active)
                    continue;

                var quest = _db.Get(entry.Uid);
                var step = CurrentStep(quest, entry);
                var changed = false;
                for (var i = 0; i < entry.Conditions.Count && i < quest.Conditions.Count; i++)
                {
                    var condition = entry.Conditions[i];
                    if (condition.Key != key || condition.Value >= quest.Conditions[i].Value)
                        continue;
                    condition.Value += amount;
                    condition.IsAnalized = condition.Value >= quest.Conditions[i].Value;
                    changed = true;
                }

                if (!changed)
                    continue;

                var next = CurrentStep(quest, entry);
                if (next >= quest.Conditions.Count)
                {
                    entry.State = QuestState.Completed;
                    _signals.Finish.Fire(entry.Uid);
                }
                else if (next != step)
                {
                    _signals.QuestStepStart.Fire(entry.Uid, next);
                }

                Save();
                _starter.RefreshQuest(entry, Main);
                _signals.Change.Fire(entry.Uid);
            }
        }

        /// <summary>
        /// Taking a completed quest in the list gives its rewards and ends it.
        /// </summary>
        private void OnTake(Quest quest)
        {
            var entry = _entries.FirstOrDefault(x => x.Uid == quest.Uid);
            if (entry == null || entry.State != QuestState.Completed)
                return;

            foreach (var reward in quest.Rewards)
                _addItem.Fire(reward.Thing, reward.Amount);

            entry.State = QuestState.Done;
            Save();
            _starter.DoneQuest(entry);
            _signals.Done.Fire(entry.Uid);
        }

        /// <summary>
        /// Index of the first condition not met yet; the condition count when all are met.
        /// </summary>
        private static int CurrentStep(Quest quest, QuestEntry entry)
        {
            var i = 0;
            while (i < quest.Conditions.Count && i < entry.Conditions.Count
                   && entry.Conditions[i].Value >= quest.Conditions[i].Value)
                i++;
            return i < entry.Conditions.Count ? i : quest.Conditions.Count;
        }

        /// <summary>
        /// Counting of the entry's keys starts from their present totals.
        /// </summary>
        private void Remember(QuestEntry entry)
        {
            foreach (var condition in entry.Conditions)
            {
                if (!_totals.ContainsKey(condition.Key))
                    _totals[condition.Key] = (int) _statistics.GetLocalEntry(condition.Key).Total;
            }
        }

        private void Save()
        {
            _service.SetObject(SaveKey, new QuestsJson(_entries));
        }
    }
}
