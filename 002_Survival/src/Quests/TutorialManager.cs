/*
 * Runs the tutorial as a chain of quests chosen by the A/B test group. Progress is saved under one
 * key, and the index of a quest awaiting its start under another. Each quest wakes a few seconds
 * after its turn, and the chain advances only when the current quest reports Done. Reaching the
 * end index, or running past the list, marks the tutorial done once, in the save, a shared
 * observer and EventQuestStarter's static flag. The constructor subscribes to the Done, step and
 * unload signals, then loads and may schedule a quest at once.
 */
using System;
using System.Collections.Generic;
using Acme.AbTest;
using Adrvertise;
using DG.Tweening;
using Dialogs.Signals;
using LoadLevelManager.Signals;
using ModestTree;
using Observer;
using Observer.Models;
using Quests.Signals;
using Save.Models;
using Statistics;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.Models;
using Survival.Signals;
using UnityEngine;
using Acme.Cloud.DataService.Interfaces;
using InteractableInterface.Signals;

namespace Quests
{
    public class TutorialManager 
    {
        /// <summary>
        /// Save key for the awaited quest's index, which is -1 when none is waiting. It is assigned
        /// in the constructor from SettingsPrefs and is static, so it holds the key of the last
        /// manager constructed.
        /// </summary>
        public static string AWAIT_INDEX;
        /// <summary>
        /// Holds the TutorialJson with the current index and the done flag.
        /// </summary>
        private const string SAVE_KEY = "save.tutorial";
        /// <summary>Seconds between a quest's turn and its start, as the swim quest chain waits.</summary>
        private const float START_DELAY = 4f;
        private readonly QuestManager _questManager;
        private readonly QuestSignals _questSignals;
        private readonly StatisticsManager _statisticsManager;
        private readonly IDataService _service;
        private readonly UnloadLevel _unLoadLevel;
        private readonly TutorialQuestStart _tutorialQuestStart;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly UpdateInterfaceTree _updateInterfaceTree;
        private readonly DialogSignals _dialogSignals;
        private readonly PlayerManager _playerManager;
        private Tween _delayCall;
        /// <summary>
        /// This list is empty, so groups that use it have no tutorial quests (see the end check in
        /// CheckTutorialEnd).
        /// </summary>
        private List<string> _tutorialQuests1 = new List<string>();
        private List<string> _tutorialQuests2;

        public string EndTutorialQuestName => TUTORIAL_QUEST;
        private const string TUTORIAL_QUEST = "Tutorial13";

        private readonly List<string> _tutorialQuests;
        private readonly int _endTutorialQuestIndex;
        private TutorialJson _tutorialJson;
        private Observable<bool> _tutorialDoneObs;
        private Observable<int> _tutorialIndex;
        private int _currentQuest;
        private readonly AvailablePlacesManager _availablePlacesManager;
        private readonly IslandsSystem _islandsSystem;
        private string _lastQuestStarted = " ";
        private readonly string _startQuest;

        public TutorialManager(QuestManager questManager, QuestSignals questSignals, StatisticsManager statisticsManager,
                                    IDataService service,
                                    TutorialStepDone stepDone, UnloadLevel unLoadLevel, AbTestManager abTestManager,
                                    UpdateInterfaceTree updateInterfaceTree, ObserverManager observerManager,
                                    DialogSignals dialogSignals, TutorialQuestStart tutorialQuestStart,
                                    AnalyticsRaft analyticsRaft, Settings settings, PlayerManager playerManager, AvailablePlacesManager availablePlacesManager, IslandsSystem islandsSystem) {
            
            // Used by active non-control test groups. It has 30 quests, with "Tutorial13" at index
            // 16.
            _tutorialQuests2 = new()
            {
                "Tutorial01",
                "Tutorial39",
                "Tutorial40",
                "Tutorial33",
                "Tutorial35_NewIsland",
                "Tutorial36_IslandZombie",
                "Tutorial37_FindBoxes",
                "Tutorial38_ReturnToRaft",
                "Tutorial41",
                "Tutorial42",
                "Tutorial08",
                "Tutorial43_Radar",
                "Tutorial44_Research",
                "Tutorial45_Swim",
                "Tutorial11",
                "Tutorial12",
                "Tutorial13",
                "Tutorial14",
                "Tutorial15",
                "Tutorial16",
                "Tutorial17",
                "Tutorial18",
                "Tutorial20",
                "Tutorial21",
                "Tutorial22",
                "Tutorial23",
                "Tutorial27",
                "Tutorial29",
                "Tutorial30",
                "Tutorial32",
            };


            _dialogSignals = dialogSignals;
            _questManager = questManager;
            _questSignals = questSignals;
            _statisticsManager = statisticsManager;
            _service = service;
            _unLoadLevel = unLoadLevel;
            _tutorialQuestStart = tutorialQuestStart;
            _analyticsRaft = analyticsRaft;
            _updateInterfaceTree = updateInterfaceTree;
            _playerManager = playerManager;
            _availablePlacesManager = availablePlacesManager;
            _islandsSystem = islandsSystem;
            _startQuest = settings.StartQuest;
            // Set before Initialize, which reads it.
            AWAIT_INDEX = SettingsPrefs.GetKey("AwaitIndex");
            _questSignals.Done.Listen(OnDone);
            stepDone.Listen(OnStepDone);
            
            _unLoadLevel.Listen(Dispose);
            // The observers are fetched before Initialize because Load writes to them.
            _tutorialDoneObs = (Observable<bool>) observerManager.GetObserver<bool>("TutorialDone");
            _tutorialIndex = (Observable<int>) observerManager.GetObserver<int>("TutorialIndex");
            // An inactive test or the control group gets the empty first list.
            _tutorialQuests = abTestManager.IsActive && abTestManager.Group != AbTestGroups.Control
                                    ? _tutorialQuests2
                                    : _tutorialQuests1;
            // Index just after the end quest; 0 when "Tutorial13" is not in the list.
            _endTutorialQuestIndex = _tutorialQuests.FindIndex(t => t == EndTutorialQuestName) + 1;
            Initialize();
        }

        /// <summary>
        /// A new save starts at the settings' start quest; a saved quest still awaiting its start
        /// is started again.
        /// </summary>
        private void Initialize() {
            // Read before anything is saved. Load does not create the key, but Start saves it.
            var isNew = !_service.Has(SAVE_KEY);
            Load();
            // An existing save whose quest already woke has an await index of -1, so nothing is
            // scheduled here.
            if (isNew || _service.GetInt(AWAIT_INDEX, -1) >= 0)
                Start(_currentQuest);
        }

        public TutorialJson GetJson()
        {
            return _tutorialJson;
        }

        private void SetDone(bool done)
        {
            Debug.Log("!!! Set Tutor Done");
            // The done state is kept in three places: EventQuestStarter's static flag, the
            // observer and the saved json.
            EventQuestStarter.TutorialDone = done;
            _tutorialDoneObs.Value = done;
            _tutorialJson.Done = done;
            Save();
            // Analytics get "done" only when the flag is set to true.
            if (done) _analyticsRaft.OnTutorialEvent("done");
        }

        private void OnStepDone(string obj)
        {
            // Sends the current quest's name, a dot and the step name.
            _analyticsRaft.OnTutorialEvent(CurrentTutorialName() + "." + obj);
        }

        /// <summary>
        /// Makes the quest of this index the current one; it is saved as awaited and woken after
        /// a short wait.
        /// </summary>
        private void Start(int index)
        {
            // CheckTutorialEnd reads _currentQuest, so it is set first. The check may turn it into
            // -1.
            _currentQuest = index;
            CheckTutorialEnd();
            // Published after the end check, so listeners see -1 once the list is passed.
            _tutorialIndex.Value = _currentQuest;
            if (_currentQuest < 0) {
                // Past the end nothing is awaited. Saving -1 means a reload starts nothing.
                _service.SetInt(AWAIT_INDEX, -1);
                Save();
                return;
            }

            var quest = _tutorialQuests[_currentQuest];
            // Saved as awaited before the wait, so a reload during the wait schedules the quest
            // again through Initialize.
            _service.SetInt(AWAIT_INDEX, _currentQuest);
            Save();
            // Only one wake is pending at a time: a newer Start cancels the older one.
            _delayCall?.Kill();
            _delayCall = DOVirtual.DelayedCall(START_DELAY, () => {
                _delayCall = null;
                // The same quest is not woken twice in a row within one session.
                if (quest == _lastQuestStarted) return;
                _lastQuestStarted = quest;
                // Cleared and saved before the signals fire, so a reload after this point does not
                // wake the quest again.
                _service.SetInt(AWAIT_INDEX, -1);
                Save();
                _questSignals.Awake.Fire(quest);
                _tutorialQuestStart.Fire(quest);
                _updateInterfaceTree.Fire();
                _analyticsRaft.OnTutorialEvent(quest);
            });
        }

        /// <summary>
        /// Past the list's end no quest is current (-1); reaching the end index or the list's end
        /// finishes the tutorial.
        /// </summary>
        private void CheckTutorialEnd()
        {
            // For example, with 30 quests Start(30) turns the index into -1.
            if (_currentQuest >= _tutorialQuests.Count) _currentQuest = -1;
            // Once the tutorial is done, this check never calls SetDone again.
            if (_tutorialDoneObs.Value) return;
            // With the second list the end index is 17, so Done for Tutorial13 at index 16 leads
            // to Start(17). That marks the tutorial done while quests 17 to 29 still run. With the
            // empty first list the end index is 0 and is ignored, and every index becomes -1, so a
            // new save is marked done at once.
            if (_currentQuest < 0 || (_endTutorialQuestIndex > 0 && _currentQuest >= _endTutorialQuestIndex))
                SetDone(true);
        }

        private void OnDone(string quest)
        {
            var index = GetTutorialNumber(quest);
            // Only the current quest's Done advances the chain. Other quests, and a repeated Done
            // for an earlier quest, are ignored.
            if (index < 0 || index != _currentQuest) return;
            Start(index + 1);
        }

        public void Load()
        {
            // A new save starts at the settings' start quest. An unknown start quest gives -1,
            // which is clamped to 0.
            _tutorialJson = _service.Has(SAVE_KEY)
                ? _service.GetObject<TutorialJson>(SAVE_KEY)
                : new TutorialJson {Index = Math.Max(0, GetTutorialNumber(_startQuest))};
            _currentQuest = _tutorialJson.Index;
            _tutorialIndex.Value = _currentQuest;
            _tutorialDoneObs.Value = _tutorialJson.Done;
            // Sets the state and publishes it, but saves nothing.
            EventQuestStarter.TutorialDone = _tutorialJson.Done;
        }

        private void Save()
        {
            // The json index is copied from _currentQuest on every save, so -1 is stored once the
            // list is passed.
            _tutorialJson.Index = _currentQuest;
            _service.SetObject(SAVE_KEY, _tutorialJson);
            // Flushed at once, which writes both this key and the await index.
            _service.Save();
        }

        public int CurrentTutorial()
        {
            if (_currentQuest >= 0) return _currentQuest;
            // Past the end this returns Count+1, for example 31 for 30 quests. Checks like
            // RegionQuestLineManager's step-14 gate therefore pass after the tutorial.
            return _tutorialQuests.Count + 1;
        }

        public int GetTutorialNumber(string uid)
        {
            return _tutorialQuests.FindIndex(u => u.Equals(uid));
        }

        public string CurrentTutorialName()
        {
            // An empty or null list gives an empty name.
            if (_tutorialQuests == null || _tutorialQuests.IsEmpty())
                return string.Empty;
            
            // The index -1 maps to the first name and an index past the end to the last, so a
            // listed name is always returned.
            if (_currentQuest < 0) return _tutorialQuests[0];

            if (_currentQuest >= _tutorialQuests.Count)
                return _tutorialQuests[_tutorialQuests.Count - 1];
            
            return _tutorialQuests[_currentQuest];
        }

        private void Dispose()
        {
            // Kills a pending wake so it cannot fire after the level unloads.
            if (_delayCall != null) _delayCall.Kill();
            _unLoadLevel.Unlisten(Dispose);
        }

        public bool IsTutorialIIsland()
        {
            // Always false.
            return false;
        }
        
        private bool IsEndTutorialQuest(string t) => t == EndTutorialQuestName;
        
        /// <summary>
        /// Carries the start quest's uid, which only a new save uses.
        /// </summary>
        public class Settings {
            public string StartQuest;

            public Settings(string start) {
                StartQuest = start;
            }
        }
    }

    /// <summary>
    /// Progress of one step: the count now against the count needed, with its key and a finished
    /// flag.
    /// </summary>
    public struct StepProgress
    {
        public string Key;
        public int Now;
        public int Need;
        public bool IsFinish;

        public StepProgress(string key, int now, int need, bool isFinish)
        {
            Key = key;
            Now = now;
            Need = need;
            IsFinish = isFinish;
        }
    }
}
