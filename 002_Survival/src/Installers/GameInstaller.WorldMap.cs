/*
 * Registers the world-map services with the scene container: map signals, player position,
 * journeys, islands, their resources, drops and rewards, the map windows and map events.
 * WorldMapManagers binds the singletons, WorldMapWindows registers the inspector-set views, and
 * WorldMapOthers binds the inspector-set data and finds the map's scene components. These are the
 * last of the matching calls in each of GameInstaller's Install steps, so they run after the enemy
 * and rest parts. AvailablePlacesManager and AnchorSwimManager are marked NonLazy, so they are
 * created at container start even if nothing asks for them.
 */
using Inventory;
using Other.ScriptableObject;
using Survival.GlobalMap;
using Survival.GlobalMap.Data;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.GlobalMap.MapView.MapGenerator;
using Survival.GlobalMap.MapView.MapWindowInterface;
using Survival.GlobalMap.MapView.MapWindowView;
using Survival.GlobalMap.MapView.PopWindows;
using Survival.Islands;
using Survival.Islands.Data;
using Survival.Islands.Data.Drop;
using Survival.Islands.IslandDrop;
using Survival.Islands.ResOnIsland;
using Survival.Islands.ResOnIsland.Model;
using Survival.Islands.View;
using Survival.Islands.View.Windows.Managers;
using Survival.Islands.View.Windows.View;
using Survival.MapEvents;
using Survival.Views.UIPanels;
using Survival.Views.UIView;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;

namespace Installers
{
    /// <summary>
    /// The world map, the trips to anchors and islands, and the resources gathered on islands.
    /// </summary>
    public partial class GameInstaller
    {
        /// <summary>
        /// These are data assets and window views for the map and islands, set in the inspector.
        /// The data is bound by type in WorldMapOthers, and the views go through WorldMapWindows.
        /// </summary>
        [Header("World map")]
        [SerializeField] private IslandsSystem _islandsSystem;
        [SerializeField] private AnchorsTrip _anchorsTrip;
        [SerializeField] private AnchorRequired _anchorRequired;
        [SerializeField] private IslandPrefabs _islandPrefabs;
        [SerializeField] private IslandRequired _islandRequired;
        [SerializeField] private IslandMarkerData _islandMarkerData;
        [SerializeField] private IslandsEnvironmentObjects _islandsEnvironment;
        [SerializeField] private ResOnIslandData _resOnIsland;
        [SerializeField] private ResOnIslandPrefabs _resOnIslandPrefabs;
        [SerializeField] private IslandDropData _islandDrop;
        [SerializeField] private WorldTime _worldTime;
        [SerializeField] private MapComplexView _mapComplexView;
        [SerializeField] private MapPanelView _mapPanelView;
        [SerializeField] private AnchorSwimWindow _anchorSwimWindow;
        [SerializeField] private SwimToIslandWindow _swimToIslandWindow;
        [SerializeField] private IslandConditionsView _islandConditionsView;
        [SerializeField] private NoBoatWindow _noBoatWindow;
        [SerializeField] private NeedWaterFoodWindow _needWaterFoodWindow;
        [SerializeField] private UIRadarPanel _radarPanel;
        [SerializeField] private UIRewardView _rewardView;
        [SerializeField] private UIBackToRaftPopup _backToRaftPopup;
        [SerializeField] private UIExitFromGameView _exitFromGameView;
        [SerializeField] private TrashPrefabs _trashPrefabs;
        [SerializeField] private DropPrefabs _dropPrefabs;

        private void WorldMapManagers()
        {
            // GlobalMapSignals is bound first in this part. As a singleton, it is one object
            // shared by every service that injects it.
            Container.BindInterfacesAndSelfTo<GlobalMapSignals>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerPositionManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<JourneyManager>().AsSingle();
            // This is built when the container starts rather than on first request.
            Container.BindInterfacesAndSelfTo<AvailablePlacesManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GlobalMapManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<IslandManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<IslandCheckConditions>().AsSingle();
            Container.BindInterfacesAndSelfTo<SpawningResOnIslandManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapComplexManager>().AsSingle();
            // The Transitions nested types are bound next to their managers as separate
            // singletons, so a manager and its transitions are distinct objects from the
            // container.
            Container.BindInterfacesAndSelfTo<MapPanelManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapPanelManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapWindowManager>().AsSingle();
            // AnchorSwimManager is also built eagerly.
            Container.BindInterfacesAndSelfTo<AnchorSwimManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SwimToIslandWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RequestManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NoBoatWindowManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<NoBoatWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NeedWaterFoodWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RadarManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<IslandRewardManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<BackToRaftManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ExitFromGameManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<IslandContentManager>().AsSingle();
            // After PlayerSaver, so the lobby events' rewards go into the loaded inventory.
            Container.BindInterfacesAndSelfTo<MapEventsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapEventRewardManager>().AsSingle();
        }

        private void WorldMapWindows()
        {
            // Eleven views go through BindInterfaceWindow here, and each comes from a field above.
            BindInterfaceWindow(_mapComplexView);
            BindInterfaceWindow(_mapPanelView);
            BindInterfaceWindow(_anchorSwimWindow);
            BindInterfaceWindow(_swimToIslandWindow);
            BindInterfaceWindow(_islandConditionsView);
            BindInterfaceWindow(_noBoatWindow);
            BindInterfaceWindow(_needWaterFoodWindow);
            BindInterfaceWindow(_radarPanel);
            BindInterfaceWindow(_rewardView);
            BindInterfaceWindow(_backToRaftPopup);
            BindInterfaceWindow(_exitFromGameView);
        }

        private void WorldMapOthers()
        {
            // Each inspector asset is bound under its own type, so a class receives it just by
            // naming that type as a dependency.
            Container.BindInstance(_islandsSystem);
            Container.BindInstance(_anchorsTrip);
            Container.BindInstance(_anchorRequired);
            Container.BindInstance(_islandPrefabs);
            Container.BindInstance(_islandRequired);
            Container.BindInstance(_islandMarkerData);
            Container.BindInstance(_islandsEnvironment);
            Container.BindInstance(_resOnIsland);
            Container.BindInstance(_resOnIslandPrefabs);
            Container.BindInstance(_islandDrop);
            // WorldTime is bound as the inspector's object itself, so any service that injects it
            // shares that one instance.
            Container.BindInstance(_worldTime);
            Container.BindInstance(_trashPrefabs);
            Container.BindInstance(_dropPrefabs);
            // These map components are not fields. Each is taken from a component already in the
            // scene hierarchy and shared as one instance.
            Container.Bind<IslandsGenerator>().FromComponentInHierarchy().AsSingle();
            Container.Bind<MapWindowView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<MapIslandGenerator>().FromComponentInHierarchy().AsSingle();
            Container.Bind<UIMapMover>().FromComponentInHierarchy().AsSingle();
            Container.Bind<SwimIslandWindow>().FromComponentInHierarchy().AsSingle();
            Container.Bind<Shading>().FromComponentInHierarchy().AsSingle();
        }
    }
}
