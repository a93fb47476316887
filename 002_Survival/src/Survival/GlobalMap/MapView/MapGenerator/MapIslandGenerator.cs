/*
 * Drives the island and anchor layer of the global map. It caches island sprites, wires island
 * buttons and markers to click callbacks, and hands path movement and anchor lookups to PathOnMap.
 * When a quest step starts, it records which island and anchor should pulse and shares the island
 * through the static MapComplexManager.PulseUid. The pulse animators are only switched on in
 * Show(true), so SetPulse must run before Show for a new target to appear. Map bounds are computed
 * lazily from the sprite positions.
 */
using Survival.GlobalMap.MapView.Other;
using System;
using System.Collections.Generic;
using System.Linq;
using Quests;
using Quests.Signals;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using UnityEngine;
using Zenject;

namespace Survival.GlobalMap.MapView.MapGenerator
{
    public class MapIslandGenerator : MonoBehaviour
    {
        /// <summary>
        /// Hashed once so each SetBool call skips the string lookup.
        /// </summary>
        private readonly int PULSE = Animator.StringToHash("Pulse");

        public Transform           FirstLocationCameraPostion;
        [SerializeField] private GameObject     _islandPositions;
        [SerializeField] private PathOnMap      _path;
        [SerializeField] private IslandAnimator[] _islandAnimators;
        [SerializeField] private IslandAnimator[] _anchorAnimators;
        [SerializeField] private NoIslandText   _noIslandText;
        [SerializeField] private MigAnimator    _migForIsland;
        [SerializeField] private MigAnimator    _migForAnchor;
        [SerializeField] private GameObject     _islandMarkers;

        [Inject] private QuestSignals _questSignals;
        [Inject] private QuestsDatabase _quests;
        [Inject] private DefaultNamespace.Survival.StopTraining.StopTrainingManager _stopTraining;
        
        private SpriteRenderer[]  _sprites;
        private UIMapButton[]      _islandButtons;
        /// <summary>
        /// A null or empty value means nothing pulses; the value is compared against
        /// IslandAnimator.Uid.
        /// </summary>
        private string _pulseIsland;
        private IslandAnimator _islandAnimator;
        private string _pulseAnchor;
        private IslandAnimator _anchorAnimator;
        private bool _pulseOnClouds;
        /// <summary>
        /// Zero marks a bound as not yet computed, so a real bound of exactly (0,0) is recomputed
        /// on every call.
        /// </summary>
        private Vector2 _maxCoords               = Vector2.zero;
        private Vector2 _minCoords               = Vector2.zero;
        private Action<Vector3> _moveCameraTo;

        /// <summary>
        /// Sprites are cached before Show, and the quest subscription comes last, so a step that
        /// starts before Start is not received here.
        /// </summary>
        private void Start()
        {
            InitializeSprites();
            Show(true);

            _questSignals.QuestStepStart.Listen(SetPulse);
        }

        private void InitializeSprites()
        {
            // Makes repeat calls from SetIslandSprite do nothing once the cache exists.
            if (_sprites != null) return;

            var buttons = _islandPositions.GetComponentsInChildren<UIMapButton>();
            int length  = buttons.Length;

            _sprites = new SpriteRenderer[length];
            for (int i = 0; i < length; ++i)
            {
                var obj = buttons[i].gameObject;
                var sprite = obj.GetComponent<SpriteRenderer>();
                // The sprite may sit on the button itself or on a child; if neither has one, the
                // slot stays null.
                if (sprite == null) sprite = obj.GetComponentInChildren<SpriteRenderer>();

                // _sprites follows the same GetComponentsInChildren order as _islandButtons, so
                // one index addresses the same island in both arrays.
                _sprites[i] = sprite;
            }
        }

        public void SetMoveCametaTo(Action<Vector3> moveCameraTo)
        {
            _moveCameraTo = moveCameraTo;
        }

        private void SetPulse(string questName, int step)
        {
            // While training is stopped, every pulse target is cleared and the quest data is not
            // read.
            if (_stopTraining.IsStop)
            {
                _pulseAnchor = string.Empty;
                _pulseIsland = string.Empty;
                _pulseOnClouds = false;
                return;
            }
            
            _pulseOnClouds = questName == "Tutorial23";
            // Only the island is reset here, so a step of any other type keeps the previous anchor
            // target.
            _pulseIsland   = string.Empty;
            
            var quest = _quests.Get(questName);
            // When the step is past the quest's list, the method returns before PulseUid is
            // written, so the shared value keeps its old island.
            if (step >= quest.QuestTypes.Count) return;
            
            var questType = quest.QuestTypes[step].Type;
            // An Island step sets both targets to the same Parameter, while an Anchor step sets
            // only the anchor.
            if (questType == Quest.Type.Island ||
                questType == Quest.Type.Anchor)
            {
                _pulseAnchor = quest.QuestTypes[step].Parameter;
            }

            if (questType == Quest.Type.Island)
            {
                _pulseIsland = quest.QuestTypes[step].Parameter;
            }

            MapComplexManager.PulseUid = _pulseIsland; 
        }

        /// <summary>
        /// Restores the island target from the shared static; after MapComplexManager.Hide it is
        /// empty, so no island pulses.
        /// </summary>
        public void SetPulse()
        {
            _pulseIsland = MapComplexManager.PulseUid;
        }

        /// <summary>
        /// Island numbers are 1-based child positions: number 3 maps to child 2. An out-of-range
        /// number falls back to child 0, and with no children the generator's own position is
        /// returned.
        /// </summary>
        public Vector3 GetIsland(Survival.Islands.Data.Index island)
        {
            var number = island.GetNumber();

            if (_islandPositions.transform.childCount <= 0) return transform.position;
            if (number - 1 >= 0 && number - 1 < _islandPositions.transform.childCount)
                return _islandPositions.transform.GetChild(number - 1).transform.position;

            return _islandPositions.transform.GetChild(0).transform.position;
        }

        public Vector3 GetAnchor(int anchor)
        {
            return _path.GetAnchor(anchor).transform.position;
        }

        public void MoveTo(int place)
        {
            _path.MoveToPlace(place);
        }

        public void InstantMoveToAnchor(int anchor, float shift = 0f)
        {
            _path.InstantMoveToAnchor(anchor, shift);
        }

        public Vector3 GetPlayerPosition()
        {
            return _path.GetPlayerPosition();
        }

        /// <summary>
        /// index selects the island button and uid is the value passed to the click handler. An
        /// active island forwards uid after stopping its pulse, while an inactive one shows the "no
        /// island" text at the button. The same handler goes to the marker whose GetIndex equals
        /// uid.
        /// </summary>
        public void ListenIslandButtons(Action<Survival.Islands.Data.Index> onIslandClick, int index, Survival.Islands.Data.Index uid,bool active)
        {  
          
            if (_islandButtons == null) _islandButtons = _islandPositions.GetComponentsInChildren<UIMapButton>();
            
            // An out-of-range index is ignored, and no listener is attached.
            if (index < 0 || index >= _islandButtons.Length) return;

            
          
            var marker = Array.Find(_islandMarkers.GetComponentsInChildren<MarkerButton>(), m => m.GetIndex() == uid);
            if (active)
            {
                Action<Survival.Islands.Data.Index> click = delegate(Survival.Islands.Data.Index Index)
                {
                    HideIslandAnimator();
                    onIslandClick(Index);
                };
                
                _islandButtons[index].Listen(click,uid);

                if (marker != null)
                {
                    marker.GetComponent<UIMapButton>().Listen(click,uid);
                }

            }
            else
            {
                Action click = delegate
                {
                    _noIslandText.Show(_islandButtons[index].transform.position);
                };
                
                _islandButtons[index].Listen(click);

                if (marker != null) marker.GetComponent<UIMapButton>().Listen(click);
            }
        }

        /// <summary>
        /// Returns the first island, in list order, that has a marker, or null when none has one.
        /// </summary>
        public PlaceIndex MarkerForIsland(List<PlaceIndex> islands)
        {
            var markers = _islandMarkers.GetComponentsInChildren<MarkerButton>();
            foreach (var island in islands)
            {
                if(Array.Find(markers, m => m.GetIndex() == island.Uid) != null) return island;
            }
            return null;
        }

        /// <summary>
        /// Every marker is hidden first, then only the first island in list order that has a marker
        /// is shown. The mig is moved to it and is triggered only if the unique island has not been
        /// visited yet.
        /// </summary>
        public void MarkerMigOn(List<PlaceIndex> islands,bool uniqueIslandIsVisited)
        {
            var markers = _islandMarkers.GetComponentsInChildren<MarkerButton>();
            foreach (var marker in markers)
            {
                marker.Visible(false);
            }

            MarkerButton find = null;
            foreach (var island in islands)
            {
                find = Array.Find(markers, m => m.GetIndex() == island.Uid);
                if (find != null) break;
            }
            
            if(find == null) return;
            
            find.Visible(true);
            
            _migForIsland.SetPosition(find.transform.position);
            
            if(!uniqueIslandIsVisited)
                _migForIsland.Mig();
        }

        public int GetMaxIslands()
        {
            return _islandPositions.GetComponentsInChildren<UIMapButton>().Length;
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
            if (show)
            {
                // The path is built before the animators start, so later anchor lookups find the
                // path data ready.
                _path.Initialiaze();
                
                SetIslandAnimator();
                SetAnchorAnimator();    
            }
            else
            {
                HideIslandAnimator();
                HideAnchorAnimator();
            }
        }

        private void SetIslandAnimator()
        {
            if(string.IsNullOrEmpty(_pulseIsland)) return;
            
            // If no animator has this Uid, nothing pulses and the earlier _islandAnimator
            // reference is left as it was.
            _islandAnimator = _islandAnimators.FirstOrDefault(x => x.Uid == _pulseIsland);
            if(_islandAnimator == null) return;

            _islandAnimator.Animator.SetBool(PULSE, true);
        }

        /// <summary>
        /// The reference is kept after the pulse stops, so calling this again just repeats
        /// SetBool(false).
        /// </summary>
        private void HideIslandAnimator()
        {
            if(_islandAnimator != null)
                _islandAnimator.Animator.SetBool(PULSE, false);
        }

        private void SetAnchorAnimator()
        {
            if(string.IsNullOrEmpty(_pulseAnchor)) return;
            
            _anchorAnimator = _anchorAnimators.FirstOrDefault(x => x.Uid == _pulseAnchor);
            if(_anchorAnimator == null) return;

            _anchorAnimator.Animator.SetBool(PULSE, true);
        }

        private void HideAnchorAnimator()
        {
            if(_anchorAnimator != null)
                _anchorAnimator.Animator.SetBool(PULSE, false);
        }

        public void SetIslandSprite(int index, Sprite sprite)
        {
            if (_sprites == null) InitializeSprites();

            // Indices outside the cached sprites are ignored.
            if (index < 0 || index >= _sprites.Length) return;
            _sprites[index].sprite = sprite;
        }

        public void SetVisibleAnchors(List<int> visibleAnchors)
        {
            _path.SetVisiblePoints(visibleAnchors);
        }

        /// <summary>
        /// The mig is placed on the first anchor of forDiscover. Clicking any anchor in closed
        /// moves the camera there and plays the mig. The position is captured now, and
        /// SetMoveCametaTo must have been called first, or the click invokes a null delegate.
        /// </summary>
        public void SetAnchorsForDiscover(List<int> forDiscover, List<int> closed)
        {
            if (forDiscover == null || forDiscover.Count < 1) return;
            _path.SetPointsForDiscover(forDiscover);
            var position = _path.GetAnchor(forDiscover[0]).transform.position;
            _migForAnchor.SetPosition(position);

            Action<int> onAnchorClick = delegate(int i)
            {
                _moveCameraTo.Invoke(position);
                _migForAnchor.Mig();
            };
            
            ListenAnchors(onAnchorClick, closed);
        }

        /// <summary>
        /// Takes the maximum of each axis on its own over all sprite positions: sprites at (1,5)
        /// and (4,2) give (4,5). It needs at least one cached sprite.
        /// </summary>
        public Vector2 MaxCoords()
        {
            if (_maxCoords != Vector2.zero) return _maxCoords;

            _maxCoords = new Vector2(_sprites[0].transform.position.x, _sprites[0].transform.position.y);

            for (int i = 0; i < _sprites.Length; ++i)
            {
                if (_sprites[i].transform.position.x > _maxCoords.x)
                    _maxCoords = new Vector2(_sprites[i].transform.position.x, _maxCoords.y);

                if (_sprites[i].transform.position.y > _maxCoords.y)
                    _maxCoords = new Vector2(_maxCoords.x, _sprites[i].transform.position.y);
            }

            return _maxCoords;
        }

        /// <summary>
        /// Same scan with minimums: sprites at (1,5) and (4,2) give (1,2).
        /// </summary>
        public Vector2 MinCoords()
        {
            if (_minCoords != Vector2.zero) return _minCoords; ;
            _minCoords = new Vector2(_sprites[0].transform.position.x, _sprites[0].transform.position.y);
            for (int i = 0; i < _sprites.Length; ++i)
            {
                if (_sprites[i].transform.position.x < _minCoords.x)
                    _minCoords = new Vector2(_sprites[i].transform.position.x, _minCoords.y);

                if (_sprites[i].transform.position.y < _minCoords.y)
                    _minCoords = new Vector2(_minCoords.x, _sprites[i].transform.position.y);
            }

            return _minCoords;
        }

        public void ListenAnchors(Action<int> onClick, List<int> listeners)
        {
            _path.Listen(onClick, listeners);
        }

        /// <summary>
        /// Clears the listeners on the path's place buttons and on the cached island buttons;
        /// island buttons that were never cached are skipped.
        /// </summary>
        public void Unlisten()
        {
            _path.Unlisten();

            if (_islandButtons == null) return;
            for (int i = 0; i < _islandButtons.Length; ++i)
            {
                _islandButtons[i].Unlisten();
            }
        }

        /// <summary>
        /// Pairs a serialized Uid with the Animator whose Pulse bool it toggles; it serves both
        /// island and anchor entries.
        /// </summary>
        [System.Serializable]
        private class IslandAnimator
        {
            public string   Uid;
            public Animator Animator;
        }
    }
}
