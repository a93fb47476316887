/*
 * Keeps the live construction views in sync with the Building grid model and stores their sections
 * through IDataService. Load reads the saved sections under the sandbox or main key and renames
 * legacy elements. It then rebuilds each section through Create and sets _loaded, which Save needs
 * before it writes anything. Create adds a section to the grid, spawns its prefab under a
 * container and registers it with stations and drop containers. It also refreshes the cached
 * radius and extents. RemoveObject undoes those steps and cascades to child cells whose occupants
 * lose support, as judged by HasSupport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Helpers;
using Construct.Controllers;
using Construct.Intereface;
using Construct.Model;
using DropContainers;
using Installers;
using Save;
using Setting.ScriptableObject;
using Statistics.Signals;
using Survival.Components;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Models;
using Survival.Signals;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

// ReSharper disable InconsistentNaming
// ReSharper disable NotResolvedInText

namespace Construct.Controllers
{
    public class Builder
    {
        #region Settings

        /// <summary>
        /// Tag that CreateView puts on every spawned view.
        /// </summary>
        private const string _builTag = "Build";

        /// <summary>
        /// Layer given to views that carry a UIStationComponent.
        /// </summary>
        private const int _layerStation = 19;
        /// <summary>
        /// Layer given to views of HighStructure constructions, overriding the prefab's layer.
        /// </summary>
        private const int _layerHighStructure = 25;

        #endregion

        #region Fields

        /// <summary>
        /// Live views keyed by instance uid; Create regenerates the section guid until the section
        /// uid is not already a key.
        /// </summary>
        private readonly Dictionary<string, ConstructionInstance> _instances =
            new Dictionary<string, ConstructionInstance>();

        private readonly Building _building;
        private readonly Constructions _constructions;
        private readonly DiContainer _diContainer;
        private readonly StationManager _stationManager;
        private readonly Coordinates _coordinates;
        private readonly WoodChop _woodChop;

        private readonly IDataService _dataService;
        private readonly GraphicsSetting _graphics;


        private readonly PlayerPositionManager _playerPositionManager;
        private readonly ConstructionCreate _constructionCreate;
        private readonly BuildingsChange _buildingsChange;
        private readonly DropContainerManager _dropContainerManager;
        private readonly ConstructionDestroy _constructionDestroy;
        private readonly StatisticsAdd _statisticsAdd;

        private Transform _container;
        private bool _loaded;

        /// <summary>
        /// Recomputed on every Instantiate as the farthest view's distance from the world origin
        /// plus 6.
        /// </summary>
        private float _recommendedRadiusForShark;
        private float _raftSizeByCoordX;
        private float _raftSizeByCoordZ;

        private string _saveKey;
        private string _saveKeySandbox;


        /// <summary>
        /// Main-game save, read lazily by IsItemInNormalModeBuilded; it is only read again while
        /// the read returns null.
        /// </summary>
        private BuilderJson _tempBuilding;
        private bool _isListen;

        /// <summary>
        /// Static, so it is shared by all Builder objects; Load fills it only in sandbox mode, and
        /// it keeps that list afterwards.
        /// </summary>
        private static List<string> _mainGameBuildings = new List<string>();

        #endregion

        #region Constructor

        public Builder(Building building, IDataService dataService, Constructions constructions, DiContainer diContainer,
            StationManager stationManager, Coordinates coordinates, GraphicsSetting graphics, WoodChop woodChop,
            PlayerPositionManager playerPositionManager, ConstructionCreate constructionCreate,
            BuildingsChange buildingsChange, DropContainerManager dropContainerManager, StatisticsAdd statisticsAdd,
            ConstructionDestroy constructionDestroy)
        {
            _building = building;
            _dataService = dataService;
            _constructions = constructions;
            _diContainer = diContainer;
            _stationManager = stationManager;
            _coordinates = coordinates;
            _woodChop = woodChop;
            _graphics = graphics;
            _playerPositionManager = playerPositionManager;
            _constructionCreate = constructionCreate;
            _buildingsChange = buildingsChange;
            _dropContainerManager = dropContainerManager;
            _constructionDestroy = constructionDestroy;
            _statisticsAdd = statisticsAdd;

            // The main-mode key comes from SettingsPrefs; the sandbox key is fixed.
            _saveKey = SettingsPrefs.GetKey("Builder");
            _saveKeySandbox = "save.sandbox.building";

            if (_isListen) {
                _constructionDestroy.Unlisten(RemoveObject);
            }

            // Subscribes RemoveObject to the construction-destroy signal, so a fired destroy
            // removes the matching view.
            _constructionDestroy.Listen(RemoveObject);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns null when the construction is null or the grid cell at the position is taken.
        /// Otherwise it builds a section from the grid coordinate and saves at once. The save does
        /// nothing until Load has run.
        /// </summary>
        public ConstructionInstance Create(Construct.Model.Construction construction, Air placement, Vector3 position, Quaternion rotation)
        {
            if (construction == null) return null;

            if (!_building.IsEmpty(position, placement)) return null;

            var section = new Section(_coordinates.ToGrid(position), placement, construction.Uid, position, rotation);
            var instance = Create(section, construction);
            Save();
            return instance;
        }

        /// <summary>
        /// Does not save, because Load calls it once for every stored section. The null-section
        /// message reads construction.Uid, so construction must be non-null here.
        /// </summary>
        public ConstructionInstance Create(Section section, Construct.Model.Construction construction)
        {
            if (section == null)
                throw new NullReferenceException("Can't add null section construction: " + construction.Uid);

            _constructionCreate.Fire(construction.Uid);

            // Regenerates until the uid is free, so a duplicate uid in loaded data gets a fresh
            // one instead of making Dictionary.Add throw later.
            while (_instances.ContainsKey(section.Uid))
                section.GenerateGuid();

            _building.Add(section);
            var instanse = Instantiate(section, construction);
            return instanse;
        }

        /// <summary>
        /// built is false only for ChangeView's upgrade, which skips the build statistic.
        /// </summary>
        private ConstructionInstance Instantiate(Section section, Construct.Model.Construction construction, bool built = true)
        {
            var instance = CreateView(section, construction);

            var station = instance.GetComponent<UIStationComponent>();
            if (station != null)
            {
                instance.gameObject.layer = _layerStation;
                // The station uid becomes its own uid, a dot and the section uid: for example "S"
                // and "7f" give "S.7f". The collector takes the same combined uid.
                var uid = station.Uid + "." + section.Uid;
                station.Uid = uid;
                _stationManager.InitializeStation(station);

                var collector = instance.GetComponent<CollectorController>();
                if (collector != null) {
                    collector.Uid = uid;
                }

                // For each consume slot i of the first recipe, ornament i is shown once input cell
                // i holds at least the required amount. This needs the station instance to exist
                // and to have at least as many input cells as consume entries.
                var tree = instance.GetComponent<ChristmasTreeView>();
                if (tree != null) {
                    var instanseTree = _stationManager.FindInstance(station.Uid);
                    for (int i = 0; i < instanseTree.Recipes[0].Consume.Length; i++) {
                        if (instanseTree.StorageInput.Cells[i].Quantity >= instanseTree.Recipes[0].Consume[i].Amount) {
                            tree.Show(i);
                        }
                    }
                }
            }

            var dropContainer = instance.GetComponent<DropContainerComponent>();

            if (dropContainer != null) _dropContainerManager.CreateContainer(dropContainer, true);

            // Dictionary.Add throws ArgumentException if this uid is already present.
            _instances.Add(instance.Uid, instance);

            // For example, a farthest view at distance 10 gives 16; GetRecommenedDistance never
            // returns less than 6.
            _recommendedRadiusForShark = MostDistantConstruction() + 6;

            _raftSizeByCoordX = MostDistantCoord("x");
            _raftSizeByCoordZ = MostDistantCoord("z");

            if (built) _statisticsAdd.Fire("build.item." + instance.Element, 1);

            return instance;
        }

        /// <summary>
        /// Picks the prefab by section level and rotates only around Y by the section angle. It
        /// multiplies the prefab's scale by the construction's scale. Zenject then injects the
        /// spawned object's components before the tag is set.
        /// </summary>
        private ConstructionInstance CreateView(Section section, Construct.Model.Construction construction)
        {
            var prefab = construction.Prefab(section.Level);
            var parent = _container;

            var go = Object.Instantiate(prefab, section.Position, Quaternion.Euler(0, section.Angle, 0), parent);
            go.transform.localScale *= construction.Scale;

            if (construction.Kind == Construction.ConstructionKind.HighStructure) go.layer = _layerHighStructure;

            var instance = go.AddComponent<ConstructionInstance>().Set(section);

            _diContainer.InjectGameObject(go);

            instance.tag = _builTag;

            return instance;
        }

        /// <summary>
        /// In sandbox mode this asks whether the element exists in the main-game save, not among
        /// the live views.
        /// </summary>
        public bool IsItemAlreadyBuilded(string element)
        {
            if (SaveGameManager.SandboxEnabled) {
                return IsItemInNormalModeBuilded(element);
            }

            foreach (var instance in _instances) {
                if (instance.Value.Element.Equals(element)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Always reads the main-mode key, whatever mode is active.
        /// </summary>
        private bool IsItemInNormalModeBuilded(string element)
        {
            if (_tempBuilding == null) {
                _tempBuilding = _dataService.GetObject<BuilderJson>(_saveKey);
            }

            if (_tempBuilding == null) {
                return false;
            }

            foreach (var section in _tempBuilding.Sections) {
                if (section.Element == element) {
                    return true;
                }
            }

            return false;
        }

        public List<string> GetBuildedItems()
        {
            var items = new List<string>();
            foreach (var instance in _instances) {
                items.Add(instance.Value.Element);
            }

            return items;
        }

        /// <summary>
        /// Returns true when the input storage of any station view holds a thing whose uid equals
        /// element. Stations with no instance, storage or cells are skipped.
        /// </summary>
        public bool IsItemInChest(string element)
        {
            foreach (var instance in _instances) {
                var uiSc = instance.Value.gameObject.GetComponent<UIStationComponent>();
                if (uiSc != null) {
                    var stationInstance = _stationManager.FindInstance(uiSc.Uid);

                    if (stationInstance == null || stationInstance.StorageInput == null ||
                        stationInstance.StorageInput.Cells == null) {
                        continue;
                    }
                    for (int i = 0; i < stationInstance.StorageInput.Cells.Length; i++)
                    {
                        if (stationInstance.StorageInput.Cells[i].Thing != null) {
                            if (stationInstance.StorageInput.Cells[i].Thing.Uid.Uid == element) return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fires the changed-buildings signal, then writes every live section under the current
        /// mode's key and flushes. Sections that failed to load are not live, so this drops them
        /// from storage.
        /// </summary>
        public void Save()
        {
            if (!_loaded) return;
            _buildingsChange.Fire(GetBuildedItems());

            var builderJson = new BuilderJson();
            foreach (var instance in _instances)
                builderJson.Sections.Add(instance.Value.Section);
            var key = SaveGameManager.SandboxEnabled ? _saveKeySandbox : _saveKey;

            _dataService.SetObject(key, builderJson);
            _dataService.Save();
        }

        private void CreateParent()
        {
            _container = new GameObject("Construction").transform;
            _container.tag = "BuildFoundation";
        }

        /// <summary>
        /// In the Map, Splash or GameOver scenes it returns false and leaves _loaded and the views
        /// untouched.
        /// </summary>
        public bool Load()
        {
            var key = SaveGameManager.SandboxEnabled ? _saveKeySandbox : _saveKey;

            if (SceneManager.GetActiveScene().name == "Map" || SceneManager.GetActiveScene().name == "Splash" || SceneManager.GetActiveScene().name == "GameOver") {
                return false;
            }

            if (_instances != null) {
                _instances.Clear();
            }

            // A new container object is created on every Load, and views spawned afterwards are
            // parented to it.
            CreateParent();
            var jsonBuilding = _dataService.GetObject<BuilderJson>(key);
            if (jsonBuilding != null) {
                TransformHelpers.DestroyChildren(_container);

                foreach (var section in jsonBuilding.Sections) {
                    // Legacy element names are mapped to their wooden variants before the lookup.
                    // A section whose element is still unknown is skipped.
                    switch (section.Element) {
                        case "Wall":
                            section.Element = "WoodenWall";
                            break;
                        case "Fence":
                            section.Element = "WoodenFence";
                            break;
                        case "Foundation":
                            section.Element = "WoodenFoundation";
                            break;
                    }

                    Construct.Model.Construction construction;
                    if (_constructions.FindSafe(section.Element, out construction)) {
                        Create(section, construction);
                    }
                }
            }

            // From here on, Save persists changes.
            _loaded = true;

            // The construction container is active only in the Game scene.
            _woodChop.ShowConstructions(SceneManager.GetActiveScene().name == "Game");

            // Runs after _loaded is set, so each removal here also saves.
            RemoveUnnecessaryBuilding();

            _buildingsChange.Fire(GetBuildedItems());

            if (SaveGameManager.SandboxEnabled) {
                // Defaults to an empty BuilderJson, so the static list becomes empty when there is
                // no main-game save.
                var jsonBuildingInMainGame = _dataService.GetObject<BuilderJson>(_saveKey, new BuilderJson());
                _mainGameBuildings = jsonBuildingInMainGame.Sections.Select(x => x.Element).ToList();
            }

            // The null-conditional makes this false when nothing was stored, as well as when the
            // stored list is empty.
            return jsonBuilding?.Sections.Count > 0;
        }

        /// <summary>
        /// Compares against element names from the last sandbox Load; it is false if no sandbox
        /// Load has stored any.
        /// </summary>
        public static bool IsBuildInMainGame(string uid)
        {
            return _mainGameBuildings.Contains(uid);
        }

        private void RemoveUnnecessaryBuilding() {
            // Views whose element appears in this list are removed after every load.
            var listIgnor = new[] {
                "HalloweenPumpkin",
                "HalloweenStation",
                "ChristmasTreeStation",
                "LobsterTrap",
                "NetForCatching",
            };

            // Instances are picked by element and removed by their uid.
            foreach (var instance in _instances.Values.Where(x => listIgnor.Contains(x.Element)).ToList()) {
                RemoveObject(instance.Uid);
            }
        }

        /// <summary>
        /// Shares the uid overload's rules, including its false results.
        /// </summary>
        public void RemoveObject(ConstructionInstance instance)
        {
            RemoveObject(instance.Uid);
        }

        /// <summary>
        /// Returns false for an unknown uid (the caught KeyNotFoundException), for a destroyed
        /// view, or when the last ground-type section would go. Otherwise it plays the chop effect
        /// and notifies IDestroyable children. It then removes the section from the grid and the
        /// dictionary, destroys the view, cascades to children and saves.
        /// </summary>
        public bool RemoveObject(string uid)
        {
            try
            {
                var instance = _instances[uid];

                if (instance == null || instance.gameObject == null) return false;

                var construction = _constructions.Find(instance.Section.Element);

                // With a single ground section left, CountGround is 1 and removal is refused.
                if ((construction.SectionType == SectionType.Ground) && (CountGround() <= 1)) return false;

                // The effect is placed at the box collider's center offset when there is one; it
                // is skipped for ColliderBarrier.
                if (instance.Element != "ColliderBarrier") {
                    if (instance.GetComponent<BoxCollider>() != null) {
                        _woodChop.Show(instance.transform.position + instance.GetComponent<BoxCollider>().center);
                    }
                    else {
                        _woodChop.Show(instance.transform.position);
                    }
                }

                foreach (var destoy in instance.GetComponentsInChildren<IDestroyable>())
                    destoy.OnDestroyed();

                // The section leaves the grid before RemoveChilds, so HasSupport on its children
                // no longer finds it as a support.
                _building.Remove(instance.Section);
                _instances.Remove(uid);
                instance.Destory();
                // Can recurse through TryRemoveChild into RemoveObject, and each removal saves on
                // its own.
                RemoveChilds(instance);
                Save();
                return true;
            }
            catch (KeyNotFoundException e) {
                Debug.Log("KeyNotFoundException " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Upgrade: the same section is rebuilt one level higher and keeps its uid key. The new view
        /// is registered with stations and crates again, without a build statistic, and saved.
        /// </summary>
        public void ChangeView(string uid)
        {
            if (!_instances.ContainsKey(uid)) return;

            var instance = _instances[uid];
            var construction = _constructions.Find(instance.Element);
            // The level is raised before re-instantiation because CreateView picks the prefab by
            // section level. The section itself stays in the grid.
            instance.Section.Level += 1;
            _instances.Remove(uid);
            instance.Destory();
            Instantiate(instance.Section, construction, false);
            Save();
        }

        /// <summary>
        /// Counts live views whose library construction is ground-type.
        /// </summary>
        private int CountGround()
        {
            return _instances.Count(
                instane => _constructions.Find(instane.Value.Section.Element).SectionType == SectionType.Ground);
        }

        /// <summary>
        /// Returns the position of the first section at place whose child cell with orientation
        /// freePlace is empty. It returns (0, 3, 0) when no section qualifies or a construction
        /// lookup fails.
        /// </summary>
        public Vector3 GetFreeSectionAir(Air place, Air freePlace)
        {
            foreach (var section in _building.GetSectionsByAir(place))
            {
                var construction = _constructions.Find(section.Element);

                if (construction == null) {
                    return new Vector3(0, 3, 0);
                }

                var childSections = GetChilds(section, construction.SectionType);

                foreach (var childSection in childSections)
                {
                    Section service;
                    if (childSection.Orientation == freePlace && _building.IsEmpty(childSection, out service))
                        return section.Position;
                }
            }

            return new Vector3(0, 3, 0);
        }

        /// <summary>
        /// Gets the child cells for the view's own section type; each occupied child without
        /// support is then removed.
        /// </summary>
        private void RemoveChilds(ConstructionInstance construction)
        {
            var lib = _constructions.Find(construction.Element);
            if (lib == null) {
                return;
            }

            var childs = GetChilds(construction.Section, lib.SectionType);

            if (childs == null) return;

            foreach (var child in childs) TryRemoveChild(child);
        }

        private void TryRemoveChild(SectionChild child)
        {
            Section section;

            // The out section is only used when the cell is occupied.
            if (!_building.IsEmpty(child, out section) && !HasSupport(section)) RemoveObject(section.Uid);
        }

        /// <summary>
        /// Uses the support type declared by the section's construction.
        /// </summary>
        public bool HasSupport(Section section)
        {
            return HasSupport(section, GetElement(section.Element).SupprotType);
        }

        /// <summary>
        /// Walks the section's support cells. For each occupied one, it checks whether the
        /// occupant's own child cells include this section, comparing X, Y, Z and orientation. The
        /// first match gives true; no support cells give false.
        /// </summary>
        public bool HasSupport(Section section, SectionType supportType)
        {
            var isSupport = false;

            var supportChilds = GetSupportChilds(section, supportType);

            if (supportChilds != null)
                foreach (var supportChild in supportChilds)
                {
                    Section supportSection;

                    if (!_building.IsEmpty(supportChild, out supportSection))
                    {
                        var childs = GetChilds(supportSection, GetElement(supportSection.Element).SectionType);

                        if (childs != null)
                            foreach (var child in childs)
                                if (child.CompareTo(section))
                                {
                                    isSupport = true;
                                    break;
                                }

                        if (isSupport) break;
                    }
                }

            return isSupport;
        }

        /// <summary>
        /// Returns the largest absolute x or z of views on the Foundation layer, plus 0.5. For
        /// example, foundations at x = -3 and x = 2 give 3.5, and no foundations give 0.5.
        /// </summary>
        private float MostDistantCoord(string coord)
        {
            var maxCoord = 0f;

            foreach (var construction in _instances)
                if (construction.Value.gameObject.layer == LayerMask.NameToLayer("Foundation"))
                    switch (coord) {
                        case "x": {
                            if (Mathf.Abs(construction.Value.transform.position.x) > maxCoord) {
                                maxCoord = Mathf.Abs(construction.Value.transform.position.x);
                            }

                            break;
                        }

                        case "z": {
                            if (Mathf.Abs(construction.Value.transform.position.z) > maxCoord) {
                                maxCoord = Mathf.Abs(construction.Value.transform.position.z);
                            }

                            break;
                        }
                    }

            return maxCoord + 0.5f;
        }

        /// <summary>
        /// Measured from the world origin, not from the raft's center.
        /// </summary>
        private float MostDistantConstruction()
        {
            var maxDistance = 0f;

            foreach (var construction in _instances)
                if (construction.Value.transform.position.magnitude > maxDistance)
                    maxDistance = construction.Value.transform.position.magnitude;

            return maxDistance;
        }

        public float GetRaftLengthByCoordX()
        {
            // The zero check only fires before the first Instantiate, because a computed value is
            // at least 0.5.
            if (_raftSizeByCoordX == 0f) _raftSizeByCoordX = MostDistantCoord("x");

            return _raftSizeByCoordX;
        }

        public float GetRaftLengthByCoordZ()
        {
            if (_raftSizeByCoordZ == 0f) _raftSizeByCoordZ = MostDistantCoord("z");

            return _raftSizeByCoordZ;
        }

        public float GetRecommenedDistance()
        {
            return _recommendedRadiusForShark < 6f ? 6f : _recommendedRadiusForShark;
        }

        /// <summary>
        /// Both in-water types use the ground support cells as their children; any other type
        /// returns null.
        /// </summary>
        private SectionChild[] GetChilds(Section section, SectionType type)
        {
            switch (type)
            {
                case SectionType.Ground:
                    return section.Ground();
                case SectionType.Wall:
                    return section.Wall();
                case SectionType.Center:
                    return section.Center();
                case SectionType.InWater:
                    return section.SupportGround();
                case SectionType.InWaterConnected:
                    return section.SupportGround();
            }

            return null;
        }

        /// <summary>
        /// Returns null for support types not listed, which HasSupport treats as unsupported.
        /// </summary>
        private SectionChild[] GetSupportChilds(Section section, SectionType supportType)
        {
            switch (supportType)
            {
                case SectionType.Ground:
                    return section.SupportGround();
                case SectionType.Wall:
                    return section.SupportWall();
                case SectionType.Center:
                    return section.SupportBarrle();
                case SectionType.InWater:
                    return section.SupportGround();
                case SectionType.InWaterConnected:
                    return section.SupportGround();
                case SectionType.AirGround:
                    return section.SupportAir();
            }

            return null;
        }

        public Construct.Model.Construction GetElement(string uid)
        {
            return _constructions.Find(uid);
        }

        /// <summary>
        /// Returns null when the uid is not a key.
        /// </summary>
        public ConstructionInstance Find(string uid)
        {
            return _instances.ContainsKey(uid) ? _instances[uid] : null;
        }

        /// <summary>
        /// Counts views with this element; an amount of 0 or less is always met.
        /// </summary>
        public bool IsBuild(string uid, int amount = 1)
        {
            return _instances.Values.Count(x => x.Element == uid) >= amount;
        }

        public List<ConstructionInstance> GetConstructions()
        {
            var constructions = new List<ConstructionInstance>();
            foreach (var instance in _instances) constructions.Add(instance.Value);

            return constructions;
        }

        /// <summary>
        /// Matches by substring of the element name and returns the first in dictionary order, or
        /// null.
        /// </summary>
        public ConstructionInstance GetFirst(string name) {
            return _instances.Values.FirstOrDefault(x => x.Element.Contains(name));
        }

        /// <summary>
        /// Forwards the view's station and drop container, when present, to their managers.
        /// </summary>
        public void Replace(ConstructionInstance instance)
        {
            var station = instance.GetComponent<UIStationComponent>();

            if (station != null) _stationManager.Replace(station);

            var container = instance.GetComponent<DropContainerComponent>();

            if (container != null) _dropContainerManager.Replace(container);
        }

        /// <summary>
        /// Returns true for a null view or an unknown construction. It returns false when the
        /// support type is Air. Otherwise it returns whether any child cell of the view is
        /// occupied.
        /// </summary>
        public bool HasChilds(ConstructionInstance construction)
        {
            if (construction == null) return true;

            var library = _constructions.Find(construction.Element);

            if (library == null) {
                return true;
            }

            var childs = GetChilds(construction.Section, library.SectionType);
            var isSupport = false;

            if (library.SupprotType != SectionType.Air && childs != null)
                foreach (var child in childs)
                {
                    Section section;

                    if (!_building.IsEmpty(child, out section))
                    {
                        isSupport = true;

                        break;
                    }
                }

            return isSupport;
        }

        /// <summary>
        /// Empties only the dictionary; the views and the grid sections stay as they are.
        /// </summary>
        public void Clear()
        {
            _instances.Clear();
        }

        #endregion
    }
}
