/*
 * Wires the Map scene into the Zenject container: window plumbing, one controller per location,
 * the location factory, markers, camera, side panel, announcements, map, sandbox, exit and map
 * events managers, and dublons. Scene windows are bound from serialized views. The location views,
 * panels, playable director and video player are taken from components already in the scene. The
 * three location views share the LocationView contract and differ only by id. The serialized
 * databases and camera settings are bound as the instances edited in the inspector.
 */
using Acme.Gui;
using Acme.Gui.Controllers;
using Dublons;
using Other;
using Spreadsheets.Stepables;
using Survival.Map;
using Survival.MapEvents;
using Survival.Views;
using Survival.Views.UIView;
using Survival.Windows;
using UnityEngine;
using UnityEngine.Playables;

namespace Installers
{
    /// <summary>
    /// The Map scene: the lobby map of locations (Raft, BoatIsland, Temple) with their markers,
    /// the camera that flies in on a location, the side panel of social links, the updates
    /// announcement and the sandbox offer.
    /// </summary>
    public class MapInstaller : BaseMonoInstaller
    {
        [SerializeField] private LocationsDb _locations;
        [SerializeField] private SocialButtonSettings _socialButtons;
        [SerializeField] private MapView _mapView;
        [SerializeField] private UIUpdatesAnnounceView _announceView;
        [SerializeField] private UIExitFromGameView _exitFromGameView;
        [SerializeField] private UIMapEventView _mapEventView;
        [SerializeField] private SandboxWindow _sandboxWindow;
        /// <summary>
        /// Created inline so the inspector always has a settings object to edit and BindInstance
        /// never receives null.
        /// </summary>
        [SerializeField] private MapCameraManager.Settings _camera = new MapCameraManager.Settings();

        protected override void InstallManagers()
        {
            Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
            Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<StepRunner>().AsSingle();
            Container.BindInterfacesAndSelfTo<RaftLocationController>().AsSingle();
            Container.BindInterfacesAndSelfTo<BoatLocationController>().AsSingle();
            Container.BindInterfacesAndSelfTo<TempleLocationController>().AsSingle();
            Container.BindInterfacesAndSelfTo<LocationFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<MarkerManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapCameraManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SidePanelManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<UpdatesAnnounceManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapManager>().AsSingle();
            // After the map, whose window the announcement opens over.
            Container.BindInterfacesAndSelfTo<AnnounceManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnnounceManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SandboxManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ExitFromGameManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapEventsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapEventWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DublonsManager>().AsSingle();
        }

        protected override void InstallWindows()
        {
            BindInterfaceWindow(_mapView);
            BindInterfaceWindow(_announceView);
            BindInterfaceWindow(_exitFromGameView);
            BindInterfaceWindow(_mapEventView);
            BindInterfaceWindow(_sandboxWindow);
        }

        protected override void InstallSignals()
        {
            // Scene-level signals are declared through the shared SceneSignals helper, as in the
            // other scene installers.
            SceneSignals.Declare(Container);
        }

        protected override void InstallOthers()
        {
            Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
            Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();
            // Each id must match the one a consumer names in its inject attribute; with three
            // LocationView bindings that all carry ids, a request without an id matches none of
            // them.
            Container.Bind<LocationView>().WithId("Raft").To<RaftLocationView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<LocationView>().WithId("BoatIsland").To<BoatLocationView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<LocationView>().WithId("Temple").To<TempleLocationView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<LocationsView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<SidePanel>().FromComponentInHierarchy().AsSingle();
            Container.Bind<CameraPanel>().FromComponentInHierarchy().AsSingle();
            // AsSingle with FromComponentInHierarchy hands every consumer the same director found
            // in the scene.
            Container.Bind<PlayableDirector>().FromComponentInHierarchy().AsSingle();
            Container.Bind<MyVideoPlayer>().FromComponentInHierarchy().AsSingle();
            // The location database and social button settings are the serialized assets
            // themselves, shared by every consumer.
            Container.BindInstance(_locations);
            Container.BindInstance(_socialButtons);
            // Any class asking for MapCameraManager.Settings receives the inspector values held in
            // this field.
            Container.BindInstance(_camera);
        }
    }
}
