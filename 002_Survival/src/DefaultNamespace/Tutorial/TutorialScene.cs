/*
 * Drives scene-side tutorial steps from quest signals. When certain tutorial quests start it
 * spawns tutorial objects, briefly locks input and turns the player toward a target; when
 * "Tutorial01" is done it removes what it spawned. Dependencies come from Zenject, and the
 * injected Initialize subscribes to the signals unless sandbox mode is on. Subscribing also
 * destroys every object tagged "Item", and the level-unload signal removes the subscriptions.
 */
using System.Linq;
using DG.Tweening;
using LoadLevelManager.Signals;
using Quests;
using Quests.Signals;
using Statistics.Signals;
using Survival.Components;
using Survival.Controllers;
using InteractableInterface.Signals;
using Survival.GlobalMap;
using Survival.Islands;
using Markers;
using Things.Models;
using UnityEngine;
using Zenject;
using DG.Tweening;

namespace DefaultNamespace.Tutorial
{
    public class TutorialScene : MonoBehaviour
    {
        [SerializeField]
        private GameObject _tutorialBox;
        
        [SerializeField]
        private GameObject _tutorialThachGroup;

        [Inject]
        private Acme.Analytics.AnalyticsManager _analyticsManager;

        [Inject]
        private global::Survival.Signals.PlayerLookAt _playerLookAt;

        [Inject]
        private global::Survival.Signals.LockInput _lockInput;

        [Inject]
        private global::Survival.Signals.EventMessage _eventMessage;

        [Inject]
        private DiContainer _di;
        
        [Inject]
        private Items _items;
        
        [Inject]
        private UIHudMarkerView _markerView;

        [Inject]
        private UpdateInterfaceTree _updateTree;

        [Inject]
        private PickableSpawner _pickableSpawner;

        [Inject]
        private Stories.Signals.StoriesSignals.Story _storySignals;


        [Inject]
        private StatisticsInc _statisticsInc;
        
        [Inject]
        private Adrvertise.AnalyticsRaft _analyticsRaft;

        [Inject]
        private QuestStepStart _questStepStart;
	
        [Inject]
        private IslandsGenerator _islandsGenerator;
        
        private GlobalMapSignals _mapSignals;

        /// <summary>
        /// Holds the one spawned tutorial object; while it is set the "Tutorial01" and "Tutorial13"
        /// handlers spawn nothing, and ClearScene resets it.
        /// </summary>
        private GameObject _go;
        
        private LoadLevelManager.Signals.UnloadLevel _unloadLevel;
        private QuestSignals _questSignals;

        void Awake()
        {
        }

        public void Listen()
        {
            // Dispose is subscribed to unload and unsubscribes itself there as well.
            _unloadLevel.Listen(Dispose);  

            _questStepStart.Listen(OnQuestStart);
            
            _questSignals.Done.Listen(OnQuestDone);
            
            _mapSignals.StartSwim.Listen(OnStartSwim);
            
            var items = GameObject.FindGameObjectsWithTag("Item");
            foreach (var item in items)
            {
                Destroy(item);
            }
        }

        [Inject]
        private void Initialize(
            QuestSignals questSignals,
            UnloadLevel unloadLevel,
            GlobalMapSignals mapSignals
        )
        {
            _questSignals = questSignals;
            _unloadLevel = unloadLevel;
            _mapSignals = mapSignals;

            // In sandbox mode nothing is subscribed and tagged items are kept, so no tutorial step
            // reacts in this scene.
            if (Save.SaveGameManager.SandboxEnabled)
            {
                return;
            }
            Listen();
        }

        private void OnStartSwim(int from, int to)
        {
        }

        private void OnQuestStart(string quest, int index)
        {
	        switch (quest)
	        {
		        case "Tutorial01":
			        OnTutorial01();
			        break;
		        case "Tutorial08":
			        // The "Tutorial08" handler runs one second later through a DOTween delayed
			        // call instead of immediately.
			        DOVirtual.DelayedCall(1f, OnTutorial08);
                    break;
		        case "Tutorial12":
			        OnQuest12();
			        break;
		        case "Tutorial13":
                    OnQuest13();
			        break;
	        }
        }

        private void OnQuest12()
        {
	        // Unity appends "(Clone)" to instantiated objects, so this removes the first found
	        // instance of a prefab named Arrow.
	        Destroy(GameObject.Find("Arrow(Clone)"));
        }

        private void OnQuestDone(string obj)
        {
	        switch (obj)
	        {
		        case "Tutorial01" :
			        ClearScene();
			        break;
	        }
        }

        public void OnTutorial08()
        {
            GameObject firstIsland = _islandsGenerator.GetTutorialIsland().Island;
            // Unity's bool conversion skips the camera turn when the island is missing or
            // destroyed.
            if (firstIsland)
            {
                var time = 0.8f;
                // Input stays locked for the same 0.8 that is passed as the look-at duration, so
                // the player cannot act during the turn.
                _lockInput.Fire(time);
                _playerLookAt.Fire(firstIsland.transform.position, time);
                _updateTree.Fire();
            }
        }

        private void OnTutorial01()
        {
            // Keeps a second start of "Tutorial01" from spawning another box while one exists.
            if(_go!=null) return;
            _go = Instantiate(_tutorialBox);
            var itemComponent = _go.GetComponent<PickableComponent>();
            // Only the box's pickable component receives injection.
            _di.Inject(itemComponent);
            
            var time = 0.8f;
            _lockInput.Fire(time);
            _playerLookAt.Fire(_go.transform.position, time);
            _analyticsRaft.OnTutorialEvent("box.arrow");
        }

        public void OnTutorial2_2()
        {
	        var station = FindObjectsOfType<UIStationComponent>().FirstOrDefault(x => x.Station == "FishNet");
	        if (station == null) return;
	        _playerLookAt.Fire(station.transform.position, 0.8f);
        }

        public void OnTutorial5_2()
        {
	        var station = FindObjectsOfType<UIStationComponent>().FirstOrDefault(x => x.Station == "RainCatcher");
	        if (station == null) return;
	        // Targets 0.8 units above the rain catcher's position rather than its base.
	        _playerLookAt.Fire(station.transform.position+Vector3.up*.8f, 0.8f);

        }

        void OnQuest13()
        {
	        // Unity's overloaded equality makes this true once the component is destroyed, so a
	        // delayed signal after destruction returns early.
	        if(this == null || gameObject == null) return;
	        
            if(_go!=null) return;
            _go = Instantiate(_tutorialThachGroup);
            // Aligns the spawned group with this object's facing.
            _go.transform.forward = transform.forward;
            
            var stacks = _go.GetComponentsInChildren<PickableComponent>();
            foreach (var stack in stacks)
            {
                _di.Inject(stack);
                // Each stack is injected before its marker is created.
                _pickableSpawner.CreateMarker(stack);

            }

            // Turns the player toward the first stack whose ray from this object hits nothing
            // tagged Build; the ray has no length limit, so a Build object beyond the stack also
            // blocks it, and if every ray is blocked no turn happens.
            foreach (var stack in stacks)
            {
                var dir = stack.transform.position-transform.position;
                var hits = Physics.RaycastAll(new Ray(transform.position, dir));
                var ok = true;
                foreach (var hit in hits)
                {
                    if (hit.transform.CompareTag("Build"))
                    {
                        ok = false;
                        break;
                    }
                }
                if (ok)
                {
                    var time = 0.5f;
                    _lockInput.Fire(time);
                    _playerLookAt.Fire(stack.transform.position, time);
                    break;
                }
            }
        }

		private void ClearScene()
		{
			// Clearing the field lets the "Tutorial01" and "Tutorial13" handlers spawn again.
			Destroy(_go);
			_go = null;
		}

		private void Dispose()
        {
            // Removes the handlers Listen added; in sandbox mode Listen never ran, so this is
            // never subscribed to unload.
            _questStepStart.Unlisten(OnQuestStart);
            
            _questSignals.Done.Unlisten(OnQuestDone);

            _mapSignals.StartSwim.Unlisten(OnStartSwim);
            
            _unloadLevel.Unlisten(Dispose);
        }
    }
}
