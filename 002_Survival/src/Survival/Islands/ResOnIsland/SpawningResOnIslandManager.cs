/*
 * Spawns gatherable resources on the current island and lets the player harvest them through map
 * markers or pickaxe hits. Create places the configured resources at the island's spawn points,
 * reusing saved places and regrowing depleted slots. CreateResFromObjectsOnScene adopts resource
 * objects already in the scene, trims them to per-island limits and registers markers for them. A
 * marker press checks the required tool, auto-walks the player into range, then counts hits until
 * a drop is granted. Progress for both groups is kept in two SavedResources records under
 * island-specific keys, and world time from an observer decides regrowth.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Containers.Models;
using static DropContainers.Resource.DropContainers;
using Markers.Models;
using Markers.Signals;
using Survival.Activities;
using Survival.Controllers;
using Survival.Islands.Data;
using Survival.Islands.IslandDrop;
using Survival.Islands.ResOnIsland.Model;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using LoadLevelManager.Signals;
using Observer.Interfaces;
using Other.ScriptableObject;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;
using Observer;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Survival.Islands.ResOnIsland
{
    public class SpawningResOnIslandManager
    {
        /// <summary>
        /// Persisted per-slot state in three parallel 50-entry arrays. Used counts drops already
        /// taken. Places holds the chosen spawn point, with -1 meaning none yet. DestroyTime holds
        /// the world time of depletion, with 0 meaning not depleted.
        /// </summary>
        [System.Serializable]
        private class SavedResources
        {
            public int[] Used;
            public int[] Places;
            public float[] DestroyTime;
            
            public SavedResources()
            {
                Used = new int[50];
                Places = new int[50];
                DestroyTime = new float[50];
                for (int i = 0; i < Places.Length; i++)
                {
                    Places[i] = -1;
                }
            }
        }
        
        /// <summary>
        /// Signal carrying the hit object; PressOnObject listens to it while subscribed.
        /// </summary>
        public class PickaxeHit : Signal<GameObject,PickaxeHit>
        {
        }

        /// <summary>
        /// The island index is appended to this key. The scene-object record adds ".2" to keep it
        /// apart from the spawned-resource record.
        /// </summary>
        private const string SAVE_KEY = "saved.resonisland.with.time";

        /// <summary>
        /// For types in this list, the player stops farther away when auto-walking.
        /// </summary>
        private static readonly ResType[] BIG_RES = {ResType.Bauxite, ResType.Copper, ResType.Iron, ResType.Plumbum, ResType.Oil, ResType.Sulfur, ResType.Water};


        private const float AUTO_MOVE_DISTANCE = 1.7f;
        public const float AUTO_MOVE_DISTANCE_FOR_BIG_RES = 3.5f;

        private readonly ResOnIslandData _data;
        private readonly ResOnIslandPrefabs _prefabs;
        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;
        private readonly EventMessage _eventMessage;
        private readonly AddItem _addItem;
        private readonly IDataService _dataService;
        private readonly Items _items;
        private readonly UnloadLevel _unloadLevel;
        private readonly PickaxeHit _pickaxeHit;
        private readonly AddItemGroup _addItemGroup;
        private readonly Movement _movement;
        private readonly AutoMove _autoMove;
        private readonly ActivityController _activityController;
        private readonly IslandDropData _islandDropData;
        private readonly WorldTime _worldTime;
        private readonly StackContainer _stackContainer;

        /// <summary>
        /// Keeps repeated Create calls from subscribing to the pickaxe and unload signals more than
        /// once.
        /// </summary>
        private bool _isListen;

        private List<Res> _resources;


        private bool _isAnimation = true;
        private List<GameObject> _resObjectsOnIsland;
        private Marker[] _markers;
        /// <summary>
        /// Hits since the last drop, one per spawned slot, sized to the clamped resource count.
        /// </summary>
        private int[] _clicks;

        private string _islandIndex;

        private SavedResources _savedRes;
        /// <summary>
        /// Save data for scene objects, indexed by each object's position in the filtered overlap
        /// list.
        /// </summary>
        private SavedResources _savedExistingRes;

        private List<GameObject> _resObjectsOnIslandExisting;
        private Marker[] _markersForExisting;
        private List<Res> _existingResources;
        private int[] _clicksForExisting;
        /// <summary>
        /// Drops left per scene object. This is not persisted, so each session starts every object
        /// at SummaryResForTake.
        /// </summary>
        private int[] _remainingResForExisting;
        /// <summary>
        /// Per-type count of the scene objects kept so far, checked against the island limits.
        /// </summary>
        private List<IslandDropModel.EnvieronmentRes> _countCreatedRes;

        private readonly Statistics.Signals.StatisticsAdd _statisticsAdd;

        public SpawningResOnIslandManager(ResOnIslandData data, ResOnIslandPrefabs prefabs,
                                          ListenMarker listenMarker, UnlistenMarker unlistenMarker,
                                          EventMessage eventMessage, AddItem addItem, IDataService dataService,
                                          UnloadLevel unloadLevel, PickaxeHit pickaxeHit, Movement movement,
                                          StackContainer stackContainer,
            AutoMove autoMove, ActivityController activityController, IslandDropData islandDropData, ObserverManager observerManager,
            AddItemGroup addItemGroup, Items items, WorldTime worldTime, Statistics.Signals.StatisticsAdd statisticsAdd)
        {
            _statisticsAdd = statisticsAdd;
            _data = data;
            _prefabs = prefabs;
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _eventMessage = eventMessage;
            _addItem = addItem;
            _dataService = dataService;
            _unloadLevel = unloadLevel;
            _pickaxeHit = pickaxeHit;
            _movement = movement;
            _autoMove = autoMove;
            _activityController = activityController;
            _islandDropData = islandDropData;
            _worldTime = worldTime;
            _stackContainer = stackContainer;
            _items = items;
            _addItemGroup = addItemGroup;
            // Current world time, read when stamping depletion and when computing hours passed.
            _currentTime = observerManager.GetObserver<float>("WorldTime");
        }

        public void Create(IslandModel island, EnvironmentModel places)
        {
            if (!_isListen)
            {
                _pickaxeHit.Listen(PressOnObject);
                _unloadLevel.Listen(Unlisten);
                _isListen = true;
            }

            _resObjectsOnIsland = new List<GameObject>();
            if (island != null)
            {
                _islandIndex = island.Index.GetUid();
            }

            // Save data is loaded before the place check, so _savedRes exists even when the island
            // has no spawn places. When island is null, _islandIndex still holds the previous
            // value.
            LoadRes();
            
            // Islands without spawn places get no spawned resources, and nothing is saved.
            if (places == null || places.GetMaxResOnIslandPlaces() == 0)
            {
                return;
            }

            var maxResOnIslandPlaces = places.GetMaxResOnIslandPlaces();

            _islandIndex = island.Index.GetUid();
            _resources = _data.GetResForIsland(_islandIndex);

            _markers = new Marker[_resources.Count];

            // Extra resources beyond the place count are dropped: 6 resources and 4 places spawn
            // only the first 4.
            var resCount = _resources.Count;
            if (resCount > maxResOnIslandPlaces)
            {
                Debug.LogError("На острове " + _islandIndex + " не хватает мест для спауна ресурсов");
                resCount = maxResOnIslandPlaces;
            }

            _clicks = new int[resCount];

            var isFillPlace = new bool[maxResOnIslandPlaces];
            for (int i = 0; i < resCount; i++)
            {
                int resOnIslandPlace;

                // Only the first 50 slots are remembered. A saved place keeps a resource at the
                // same spot across loads.
                if (i < _savedRes.Places.Length && _savedRes.Places[i] != -1)
                {
                    resOnIslandPlace = _savedRes.Places[i];
                }
                else
                {
                    // If the random place was already taken earlier in this pass, the first free
                    // place is used instead. For example, random picks 2 and 2 over 5 places give
                    // 2 and 0.
                    resOnIslandPlace = Random.Range(0, maxResOnIslandPlaces);
                    var isNotFill = resOnIslandPlace < isFillPlace.Length && isFillPlace[resOnIslandPlace];
                    if (isNotFill)
                    {
                        for (var j = 0; j < isFillPlace.Length; j++)
                        {
                            if (!isFillPlace[j])
                            {
                                resOnIslandPlace = j;
                                break;
                            }
                        }
                    }

                    if (i < _savedRes.Places.Length)
                    {
                        _savedRes.Places[i] = resOnIslandPlace;
                    }
                }

                if (i < _resources.Count)
                {
                    var resObj = CreateResOnPlace(places.GetPlaceForResOnIsland(resOnIslandPlace), _resources[i]);
                    // A missing prefab stops spawning of the remaining resources and skips the
                    // final SaveRes.
                    if (resObj == null)
                    {
                        return;
                    }

                    _resObjectsOnIsland.Add(resObj);
                    // Regrowth runs before the depletion check. A slot whose regrowth time has
                    // passed therefore gets a fresh Used count and a marker.
                    RespawnObject(i);
                    if (i < _savedRes.Used.Length && i < _resources.Count && _savedRes.Used[i] < _resources[i].SummaryResForTake)
                    {
                        CreateResMarker(resObj, i);
                    }
                    else
                    {
                        // A depleted resource is shown in its changed state with no marker. Its
                        // _markers slot stays null, so OpenMarker ignores hits on it.
                        var resChanger = resObj.GetComponent<ResChangerView>();
                        if (resChanger != null)
                        {
                            resChanger.Act();
                        }
                    }

                    if (resOnIslandPlace < isFillPlace.Length)
                    {
                        isFillPlace[resOnIslandPlace] = true;
                    }
                }
            }

            // Persists the places chosen in this pass.
            SaveRes();
        }

        private GameObject CreateResOnPlace(Transform place, Res res)
        {
            var prefab = _prefabs.GetPrefab(res.Type);
            if (prefab == null)
            {
                return null;
            }

            // Scale is randomized between 0.85 and 1.15 and yaw between 0 and 359 before the
            // object is dropped onto the ground.
            var resObj = Object.Instantiate(prefab, place, false);
            var scale = Random.Range(0.85f, 1.15f);
            resObj.transform.localScale = new Vector3(scale, scale, scale);

            var rotation = Random.Range(0, 360);
            resObj.transform.eulerAngles = new Vector3(resObj.transform.eulerAngles.x, rotation,
                resObj.transform.eulerAngles.z);

            // Casts up to 50 units down on the Island layer. On a hit the object is sunk 0.35
            // below the ground point; otherwise it stays at the place transform.
            if (Physics.Raycast(resObj.transform.position,
                Vector3.down * 50,
                out var hit,
                50,
                LayerMask.GetMask("Island")))
            {
                resObj.transform.position = hit.point + Vector3.down * 0.35f;
            }

            // Records the resource type and required tool on the spawned object.
            var resOnIntland = resObj.AddComponent<ResOnIslandComponentMarker>();
            resOnIntland.Tool = res.Tools;
            resOnIntland.Type = res.Type;

            return resObj;
        }

        private ResOnIslandComponentMarker[] GetResComponents(Transform parent)
        {
            return parent.GetComponentsInChildren<ResOnIslandComponentMarker>();
        }

        public void CreateResFromObjectsOnScene(string islandIndex, Vector3 islandCenter)
        {
            // All scene objects use the shared "Environment" resource list and are matched by
            // type.
            _existingResources = _data.GetResForIsland("Environment");
            // Collects colliders within 70 units of the island centre on the ResOnIslandExisting
            // layer.
            var existingResObjs = Physics
                .OverlapSphere(islandCenter, 70f, LayerMask.GetMask("ResOnIslandExisting")).ToList();

            // These arrays are sized before filtering, so every index of the shorter filtered list
            // fits. Trailing slots stay empty.
            _markersForExisting = new Marker[existingResObjs.Count];
            _clicksForExisting = new int[existingResObjs.Count];
            _remainingResForExisting = new int[existingResObjs.Count];

            _resObjectsOnIslandExisting = new List<GameObject>(new GameObject[existingResObjs.Count]);

            // Objects within 1.8 units of any ResOnIsland-layer collider are destroyed and removed
            // from the list here.
            existingResObjs = DeleteOverlayWithRes(existingResObjs);

            _countCreatedRes = new List<IslandDropModel.EnvieronmentRes>();
            for (int i = 0; i < existingResObjs.Count; i++)
            {
                var resOnIslandType = existingResObjs[i].GetComponent<ResOnIslandComponentMarker>();
                if (resOnIslandType == null)
                {
                    Debug.LogError("Срочно добавьте ResOnIslandComponentMarker на " + existingResObjs[i].name);
                    continue;
                }

                var resOnIsland = _existingResources.Find(x => x.Type == resOnIslandType.Type);
                if (resOnIsland == null)
                {
                    Debug.LogError("Срочно добавьте " + resOnIslandType.Type + " в таблицу ResOnIsland в поле Environment");
                    continue;
                }

                // Each type is capped by the island's maximum. With a limit of 2 for Iron, the
                // first two Iron objects are kept and the third is destroyed.
                if (ResIsExcess(islandIndex, resOnIslandType.Type))
                {
                    Object.Destroy(existingResObjs[i].gameObject);
                    continue;
                }

                // The entry exists because ResIsExcess added it when the type was first seen. The
                // count rises before the depletion check, so depleted objects still use up the
                // limit.
                _countCreatedRes.Find(x => x.ResType == resOnIslandType.Type).ResAmount++;

                // A nonzero saved time means the object was depleted. It stays destroyed until
                // RespawnExistingObject finds that enough hours have passed.
                if (i < _savedExistingRes.DestroyTime.Length && _savedExistingRes.DestroyTime[i] != 0f && !RespawnExistingObject(i, resOnIsland))
                {
                    Object.Destroy(existingResObjs[i].gameObject);
                    continue;
                }

                resOnIslandType.Tool = resOnIsland.Tools;
                // Moves the kept object to the ResOnIsland layer, the same layer that
                // CheckOverlayWithRes treats as occupied.
                existingResObjs[i].gameObject.layer = LayerMask.NameToLayer("ResOnIsland");
                _resObjectsOnIslandExisting[i] = existingResObjs[i].gameObject;

                _remainingResForExisting[i] = resOnIsland.SummaryResForTake;
                CreateResExistingMarker(existingResObjs[i].gameObject, i, resOnIslandType.Type);
            }
        }

        /// <summary>
        /// True when the number of kept objects of this type already reaches the island's maximum.
        /// </summary>
        private bool ResIsExcess(string islandIndex, ResType type)
        {
            var resCount = GetCurrentAmountCreatedRes(type);
            var maxRes = _islandDropData.GetMaxResByType(islandIndex, type);
            return resCount >= maxRes;
        }

        private int GetCurrentAmountCreatedRes(ResType type)
        {
            var res = _countCreatedRes.Find(x => x.ResType == type);
            if (res == null)
            {
                _countCreatedRes.Add(new IslandDropModel.EnvieronmentRes(type));
                return 0;
            }

            return res.ResAmount;
        }

        private List<Collider> DeleteOverlayWithRes(List<Collider> objs)
        {
            var result = new List<Collider>();
            for (var i = 0; i < objs.Count; i++)
            {
                if (!CheckOverlayWithRes(objs[i].gameObject))
                {
                    result.Add(objs[i]);
                }
            }

            return result;
        }

        private bool CheckOverlayWithRes(GameObject existingObj)
        {
            const float overlayDistance = 1.8f;
            var overlaying =
                Physics.OverlapSphere(existingObj.transform.position, overlayDistance, LayerMask.GetMask("ResOnIsland"));

            if (overlaying.Length != 0)
            {
                Object.Destroy(existingObj);
                return true;
            }

            return false;
        }

        private void CreateResExistingMarker(GameObject obj, int index, ResType type)
        {
            // The marker sits 1.25 above the object and uses its instance ID as its id. Its
            // callback carries the index and type back into PressOnExistingMarker.
            const float height = 1.25f;
            var marker = new Marker(obj.GetInstanceID().ToString(), "icon_box", obj.transform.position + Vector3.up * height,
                7f, Color.white, Color.white, false, true, false, () => PressOnExistingMarker(index, type));

            _listenMarker.Fire(marker);
            _markersForExisting[index] = marker;
        }


        /// <summary>
        /// True when no tool is needed or the stack container holds one. Otherwise it fires an
        /// alert named after the missing tool use.
        /// </summary>
        private bool IsExistingTool(ResType type, bool fromExisting)
        {
            var thingUse = GetThingUse(type, fromExisting);
            if (thingUse == ThingUse.None || _stackContainer.ContainsThingUse(thingUse))
            {
                return true;
            }

            _eventMessage.Fire(thingUse.ToString(),EventMessageType.Alert);

            return false;
        }

        /// <summary>
        /// Finds the resource in the scene or spawned list and parses its Tools text as a ThingUse.
        /// An unknown type, or text that fails to parse (null or empty included), yields None,
        /// which means no tool is needed.
        /// </summary>
        private ThingUse GetThingUse(ResType type, bool fromExisting)
        {
            var res = fromExisting ? _existingResources.Find(x => x.Type == type) : _resources.Find(x => x.Type == type);

            if (res == null)
            {
                return ThingUse.None;
            }

            try
            {
                return (ThingUse) System.Enum.Parse(typeof(ThingUse), res.Tools);
            }
            catch
            {
                return ThingUse.None;
            }
        }

        private void PressOnExistingMarker(int index, ResType type)
        {
            // For an index past the object list, the marker is unlistened only when the index
            // still fits the marker array.
            if (index < 0 || index >= _resObjectsOnIslandExisting.Count)
            {
                if (index < 0 || index >= _markersForExisting.Length)
                {
                    return;
                }

                var tmpMarker = _markersForExisting[index];
                _unlistenMarker.Fire(tmpMarker);
                return;
            }

            var obj = _resObjectsOnIslandExisting[index];
            // Slots are null for objects that were filtered out or destroyed.
            if (obj == null)
            {
                return;
            }

            if (!IsExistingTool(type, true))
            {
                return;
            }

            var distance = (obj.transform.position - _movement.transform.position).magnitude;
            var autoMoveDistance = GetDistanceForAutoMove(type);
            // Resources that need no tool are counted as hits here on arrival. Resources that need
            // a tool hand over to the activity controller's first button after the walk.
            if (GetThingUse(type, true) == ThingUse.None)
            {
                if (distance > autoMoveDistance)
                {
                    // When the player is farther than the type's distance, they auto-walk first
                    // and the action runs on arrival. Both calls pass the big-resource distance as
                    // the third argument.
                    _autoMove.Fire(obj.transform, autoMoveDistance, AUTO_MOVE_DISTANCE_FOR_BIG_RES,
                        () => OpenExistingMarker(index, type));
                }
                else
                {
                    OpenExistingMarker(index, type);
                }
            }
            else
            {
                if (distance > autoMoveDistance)
                {
                    _autoMove.Fire(obj.transform, autoMoveDistance, AUTO_MOVE_DISTANCE_FOR_BIG_RES, OnEndMove);
                }
                else
                {
                    OnEndMove();
                }
            }
        }

        private void OnEndMove()
        {
            _activityController.PressButton(0);
        }

        private void OpenExistingMarker(int index, ResType type)
        {
            // A null marker means the object was emptied this session, so further hits do nothing.
            if (_markersForExisting[index] == null)
            {
                return;
            }

            Debug.Log("Click on" + index);
            var res = _existingResources.Find(x => x.Type == type);

            _clicksForExisting[index]++;

            // Every HitsForTake hits give one drop, and SummaryResForTake drops empty the object.
            // For example, 3 hits per drop and 2 drops take 6 hits.
            if (_clicksForExisting[index] >= res.HitsForTake)
            {
                _clicksForExisting[index] = 0;

                var drop = res.GetRandomRes();
                // Scene drops are added directly through AddItem, and the remaining count falls at
                // once.
                _addItem.Fire(drop.Item, drop.Quantity);
                _statisticsAdd.Fire("resource.collected.all", drop.Quantity);
                _remainingResForExisting[index]--;

                if (_remainingResForExisting[index] <= 0)
                {
                    // Stamping the depletion time and saving keeps the object away in later
                    // sessions until its regrowth hours pass.
                    if (index < _savedExistingRes.DestroyTime.Length) _savedExistingRes.DestroyTime[index] = _currentTime.Value;
                    SaveRes();

                    var tmpMarker = _markersForExisting[index];
                    _unlistenMarker.Fire(tmpMarker);

                    var dismantlingRes = _resObjectsOnIslandExisting[index].GetComponent<ResChangerView>();
                    if (dismantlingRes != null)
                        dismantlingRes.Act();

                    var anim = _resObjectsOnIslandExisting[index].GetComponent<ResAnimator>();
                    if (anim != null)
                        anim.Show();
                    
                    _markersForExisting[index] = null;
                }
            }
        }


        private float GetDistanceForAutoMove(ResType type)
        {
            return BIG_RES.Contains(type) ? AUTO_MOVE_DISTANCE_FOR_BIG_RES : AUTO_MOVE_DISTANCE;
        }


        private void CreateResMarker(GameObject obj, int index)
        {
            // Uses the same marker layout as scene objects, but the callback carries only the
            // spawn index into PressOnMarker.
            var marker = new Marker(obj.GetInstanceID().ToString(), "icon_box", obj.transform.position + Vector3.up * 1.25f,
                7f, Color.white, Color.white, false, true, false, () => PressOnMarker(index));

            _listenMarker.Fire(marker);
            _markers[index] = marker;
        }

        /// <summary>
        /// Unlistens both marker sets, destroys the spawned objects, unloads their prefabs and
        /// drops the signal subscriptions. Scene objects are left in place.
        /// </summary>
        public void Destroy()
        {
            if (_markers != null)
            {
                for (var i = 0; i < _markers.Length; i++)
                {
                    if (_markers[i] != null)
                    {
                        _unlistenMarker.Fire(_markers[i]);
                    }
                }
            }

            if (_resObjectsOnIsland != null)
            {
                foreach (var resOnIsland in _resObjectsOnIsland)
                    if (resOnIsland)
                    {
                        var resName = resOnIsland.name;

                        // Instantiated copies carry a "(Clone)" suffix. Cutting at '(' gives the
                        // prefab's own name, which is passed to Dispose to rebuild its load path.
                        resName = resName.Split('(')[0];
                        
                        Object.Destroy(resOnIsland);

                        _prefabs.Dispose(resName);
                    }
            }

            if (_markersForExisting != null)
            {
                for (var i = 0; i < _markersForExisting.Length; i++)
                {
                    if (_markersForExisting[i] != null)
                    {
                        _unlistenMarker.Fire(_markersForExisting[i]);
                    }
                }
            }

            Unlisten();
        }

        /// <summary>
        /// Also subscribed to UnloadLevel, so a level unload drops the pickaxe subscription without
        /// a Destroy call.
        /// </summary>
        private void Unlisten()
        {
            if (!_isListen)
            {
                return;
            }

            _pickaxeHit.Unlisten(PressOnObject);
            _unloadLevel.Unlisten(Unlisten);
            _isListen = false;
        }

        private void PressOnMarker(int index)
        {
            var obj = _resObjectsOnIsland[index];
            if (obj == null)
            {
                return;
            }

            if (!IsExistingTool(_resources[index].Type,false))
            {
                return;
            }

            var distance = (obj.transform.position - _movement.transform.position).magnitude;
            var autoMoveDistance = GetDistanceForAutoMove(_resources[index].Type);
            if (GetThingUse(_resources[index].Type, false) == ThingUse.None)
            {
                if (distance > autoMoveDistance)
                {
                    // Spawned resources pass 1.4 as the third auto-move argument, unlike the
                    // big-resource distance used for scene objects.
                    _autoMove.Fire(obj.transform, autoMoveDistance, 1.4f, () => OpenMarker(index));
                }
                else
                {
                    OpenMarker(index);
                }
            }
            else
            {
                if (distance > autoMoveDistance)
                {
                    _autoMove.Fire(obj.transform, autoMoveDistance, 1.4f, OnEndMove);
                }
                else
                {
                    OnEndMove();
                }
            }
        }

        private void OpenMarker(int index)
        {
            if (_markers[index] == null)
            {
                return;
            }

            Debug.Log("Click on" + index);

            // Hit counts live only in memory. SaveRes after each hit persists the Used counts and
            // places.
            _clicks[index]++;

            if (_clicks[index] >= _resources[index].HitsForTake)
            {
                AddRes(index);
            }

            SaveRes();
        }

        /// <summary>
        /// Looks the hit object up among spawned resources first, then among scene objects, and
        /// counts one hit on the match. Spawned objects nulled on depletion are not found, and
        /// emptied scene objects stop at their null marker.
        /// </summary>
        public void PressOnObject(GameObject obj)
        {
            _isAnimation = false;
            var index = _resObjectsOnIsland.FindIndex(x => x != null && x.GetInstanceID() == obj.GetInstanceID());
            if (index != -1)
            {
                OpenMarker(index);
            }
            else
            {
                index = _resObjectsOnIslandExisting.FindIndex(x => x != null && x.GetInstanceID() == obj.GetInstanceID());
                if (index != -1)
                {
                    var component = _resObjectsOnIslandExisting[index].GetComponent<ResOnIslandComponentMarker>();
                    OpenExistingMarker(index, component.Type);
                }
            }
        }

        private void FindMarker(GameObject obj)
        {
            if (_resObjectsOnIsland == null)
            {
                return;
            }

            var index = _resObjectsOnIsland.FindIndex(x => x != null && x.GetInstanceID() == obj.GetInstanceID());
            if (index != -1)
            {
                PressOnMarker(index);
            }
        }

        private void DisableObject(int index)
        {
            // The marker is unlistened before the null check, so a missing object still loses its
            // marker.
            var marker = _markers[index];
            _unlistenMarker.Fire(marker);
            var obj = _resObjectsOnIsland[index];
            if (obj == null)
            {
                Debug.LogError(string.Format("[SpawningResOnIslandManager] _resObjectsOnIsland[{0}] = nulll", index));
                return;
            }

            var changedObj = obj.GetComponent<ResChangerView>();
            if (changedObj != null)
            {
                changedObj.Act();
            }

            // Nulling both slots stops PressOnObject from finding the object and OpenMarker from
            // counting hits on it.
            _resObjectsOnIsland[index] = null;

            _markers[index] = null;
        }

        /// <summary>
        /// Offers one cell holding the rolled drop to the inventory group. The slot's Used count
        /// rises only through the BufferedAction or OnSpaceEnough callback, while the statistic is
        /// recorded right away.
        /// </summary>
        private void AddRes(int index)
        {
            var drop = _resources[index].GetRandomRes();

            var item = _items.Get(drop.Item);

            var cell = new Cell();
            cell.Put(item, drop.Quantity);

            var eventData = new Controllers.InventoryObserver.Data
            {
                Cells = new[] {cell}, 
                BufferedAction = () => OnSpaceEnough(index), 
                OnSpaceEnough = () => OnSpaceEnough(index),
                Placement = "PickupResOnIsland"
            };
            _addItemGroup.Fire(eventData);
            _statisticsAdd.Fire("resource.collected.all", drop.Quantity);
        }

        private void OnSpaceEnough(int index)
        {
            // With SummaryResForTake 3, the third accepted drop disables the object and stamps its
            // depletion time for regrowth.
            _savedRes.Used[index]++;
            _clicks[index] = 0;
            if (_savedRes.Used[index] >= _resources[index].SummaryResForTake)
            {
                DisableObject(index);
                _savedRes.DestroyTime[index] = _currentTime.Value;
            }
        }


        private IObserverLite<float> _currentTime;

        /// <summary>
        ///     Сколько часов прошло с момента start
        /// </summary>
        /// <param name="startTime">
        ///     Время начала начала отсчета
        /// </param>
        private int HoursPassed(float startTime)
        {
            // Zero means never depleted. Returning -1 keeps such slots from counting as regrown.
            if (startTime == 0)
            {
                return -1;
            }

            // World seconds become hours through the day length: with a 1200-second day, 600
            // elapsed seconds give 12 hours after rounding.
            return Mathf.RoundToInt((_currentTime.Value - startTime) / _worldTime.SecondsInDay * 24f);
        }

        /// <summary>
        /// Returns early unless the slot is depleted and its RespawnHours have passed. It then
        /// clears Used and DestroyTime, so Create treats the slot as fresh and gives it a marker.
        /// </summary>
        private void RespawnObject(int index)
        {
            if (_savedRes.Used[index] < _resources[index].SummaryResForTake)
            {
                return;
            }

            if (HoursPassed(_savedRes.DestroyTime[index]) < _resources[index].RespawnHours)
            {
                return;
            }

            _savedRes.Used[index] = 0;
            _savedRes.DestroyTime[index] = 0;

            SaveRes();
        }

        /// <summary>
        /// Once regrowth is due, clears the saved depletion time so the object is kept with full
        /// drops.
        /// </summary>
        private bool RespawnExistingObject(int index, Res res)
        {
            var hoursPassed = HoursPassed(_savedExistingRes.DestroyTime[index]);
            // Uses the regrowth hours of the scene object's own resource type.
            if (hoursPassed < res.RespawnHours)
            {
                return false;
            }

            _savedExistingRes.DestroyTime[index] = 0;

            SaveRes();
            return true;
        }

        private void SaveRes()
        {
            // Both records are written under the current island's keys and flushed together with
            // one Save call.
            var key = SAVE_KEY + _islandIndex;
            _dataService.SetObject(key, _savedRes);
            key = SAVE_KEY + _islandIndex + ".2";
            _dataService.SetObject(key, _savedExistingRes);
            _dataService.Save();
        }

        private void LoadRes()
        {
            // A missing key starts a fresh record with no places, no uses and no depletion.
            var key = SAVE_KEY + _islandIndex;

            if (_dataService.Has(key))
            {
                _savedRes = _dataService.GetObject<SavedResources>(key);
            }
            else
            {
                _savedRes = new SavedResources();
            }

            key = SAVE_KEY + _islandIndex + ".2";

            if (_dataService.Has(key))
            {
                _savedExistingRes = _dataService.GetObject<SavedResources>(key);
            }
            else
            {
                _savedExistingRes = new SavedResources();
            }
        }
    }
}
