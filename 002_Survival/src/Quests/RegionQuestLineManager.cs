using DG.Tweening;
using LoadLevelManager.Signals;
using Quests.Signals;
using UnityEngine;
using Acme.Cloud.DataService.Interfaces;
using InteractableInterface.Signals;
using System.Collections.Generic;

namespace Quests
{
    /// <summary>
    /// Starts the swim quest chain in order after a delay, keeping a pending index in saved data:
    /// the first once the tutorial reaches step 14, each next one when the one before is done.
    /// </summary>
    public class RegionQuestLineManager {
        private readonly string AWAIT_INDEX = "RegionQuest.Await.Index";
        private readonly QuestManager _questManager;
        private readonly TutorialManager _tutorial;
        private readonly QuestSignals _questSignals;
        private readonly IDataService _service;
        private readonly UnloadLevel _unLoadLevel;
        private readonly UpdateInterfaceTree _updateInterfaceTree;
        private Tween _delayCall;
        private List<string> _quests = new List<string>() {
            "Quest_Swim_3",
            "Quest_Swim_4",
            "Quest_Swim_5",
            "Quest_Swim_6",
            "Quest_Swim_7"
        };
        private int _currentQuest;


        public RegionQuestLineManager(QuestManager questManager, TutorialManager tutorial, QuestSignals questSignals, IDataService service, UnloadLevel unLoadLevel, UpdateInterfaceTree updateInterfaceTree) {
            _questManager = questManager;
            _questSignals = questSignals;
            _service = service;
            _unLoadLevel = unLoadLevel;
            _updateInterfaceTree = updateInterfaceTree;
            _tutorial = tutorial;

            _questSignals.Done.Listen(OnDone);
            
            _unLoadLevel.Listen(Dispose);
            Load();
        }

        private void Start(int index) {
            // Does nothing until the tutorial reaches step 14 or above.
            if (_tutorial.CurrentTutorial() < 14) {
                return;
            }
            // Out-of-range indices are ignored.
            if (index < 0 || index >= _quests.Count) return;
            Debug.Log("*** [RegionQuestLineManager] Start, quest - " + _quests[index] + " ***");
            _updateInterfaceTree.Fire();
            // The saved index marks a quest waiting to start.
            _service.SetInt(AWAIT_INDEX, index);
            // After 4 seconds the quest fires only if index still equals the current quest;
            // otherwise it is dropped.
            _delayCall = DOVirtual.DelayedCall(4, () => {
                if (index != _currentQuest) return;
                _questSignals.Awake.Fire(_quests[index]);
                // -1 marks that no quest is waiting.
                _service.SetInt(AWAIT_INDEX, -1);
                _delayCall = null;
            });
        }

        private void OnDone(string quest) {
            Debug.Log("*** [RegionQuestLineManager] OnDone, quest - " + quest + " ***");
            var index = GetTutorialNumber(quest);
            if (index >= 0) {
                _currentQuest = index + 1;
                Start(_currentQuest);
            }
            // No saved index yet: the chain has not begun, the tutorial may have reached it now.
            else if (!_service.Has(AWAIT_INDEX)) {
                Start(_currentQuest);
            }
        }

        /// <summary>
        /// Starts the awaited quest again, or the chain's first while it has not begun.
        /// </summary>
        public void Load() {
            _currentQuest = _service.GetInt(AWAIT_INDEX, 0);
            if (_currentQuest >= 0) Start(_currentQuest);
        }

        private int GetTutorialNumber(string uid) {
            return _quests.FindIndex(u => u.Equals(uid));
        }

        private void Dispose() {
            // Kills the pending start so it does not fire after the level unloads.
            if (_delayCall != null) _delayCall.Kill();
            _unLoadLevel.Unlisten(Dispose);
        }
    }
}
