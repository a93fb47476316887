/*
 * Registers with the raft scene's container the singletons for enemies, timers, days, offers, the
 * shop, the New Year windows and ads, along with their window views and the inspector-set data
 * they read. EnemiesManagers, EnemiesWindows and EnemiesOthers are each called from the matching
 * Install step of GameInstaller, after the construction and core parts and before the rest and the
 * world map. Nothing here creates objects itself. Zenject builds each singleton when it is first
 * resolved, and the serialized references are handed over as they are.
 */
using Acme.Utils;
using DefaultNamespace;
using DefaultNamespace.ModernShop;
using DefaultNamespace.NewYear;
using DefaultNamespace.NewYear.InfoPop;
using DefaultNamespace.Survival.Days;
using DefaultNamespace.Survival.GameOver;
using DefaultNamespace.Survival.StopTraining;
using DefaultNamespace.TimeOffers;
using Other;
using Survival.Ai;
using Survival.Ai.Enemy;
using Survival.Ai.Vehicles;
using Survival.Controllers;
using Survival.Islands.Data.Enemies;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Enemies and their vehicles, the game timer, the pickable markers, days (with the Sun), time
    /// offers, the modern shop, the "stop training" prompt, game-over scoring, the New Year popups,
    /// the ads front end and the boat.
    /// </summary>
    public partial class GameInstaller
    {
        /// <summary>
        /// These are scene references and settings for the enemy systems, filled in the inspector
        /// and bound by type in EnemiesOthers.
        /// </summary>
        [Header("Enemies")]
        [SerializeField] private Managers _enemyManagers;
        [SerializeField] private EnemiesOnIslands _enemiesOnIslands;
        /// <summary>
        /// The nested Settings objects start as fresh defaults, so a bound value exists even before
        /// the inspector edits it.
        /// </summary>
        [SerializeField] private EnemyFabric.Settings _enemyFabric = new EnemyFabric.Settings();
        [SerializeField] private EnemySpawingManager.Settings _enemySpawing = new EnemySpawingManager.Settings();

        [Header("Days, offers, shop, ads")]
        [SerializeField] private DaysView _daysView;
        [SerializeField] private TimeOfferIconPanel _timeOfferIconPanel;
        [SerializeField] private TimeOffersData _timeOffers;
        [SerializeField] private TimeOffersGraphics _timeOffersGraphics;
        [SerializeField] private ModernShopData _modernShop;
        [SerializeField] private NewYearWindowView _newYearWindow;
        [SerializeField] private NewYearInfoWindowView _newYearInfoWindow;
        [SerializeField] private AudioMixer _audioMixer;

        private void EnemiesManagers()
        {
            Container.BindInterfacesAndSelfTo<EnemyFabric>().AsSingle();
            Container.BindInterfacesAndSelfTo<EnemySpawingManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<VehiclesSpawingManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<EnemyCaster>().AsSingle();
            Container.BindInterfacesAndSelfTo<GameTimer>().AsSingle();
            // GameTimer's ISignal<int> dependency is met by resolving EndGameTimer from the
            // container. The WhenInjectedInto condition keeps this binding from answering any
            // other class that asks for ISignal<int>.
            Container.Bind<ISignal<int>>().FromMethod(c => c.Container.Resolve<EndGameTimer>()).WhenInjectedInto<GameTimer>();
            Container.BindInterfacesAndSelfTo<PickableSpawner>().AsSingle();

            Container.BindInterfacesAndSelfTo<DaysManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<TimeOffersManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<TimeOfferIconPanelManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ModernShopManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<BlockingTimers>().AsSingle();
            Container.BindInterfacesAndSelfTo<StopTrainingManager>().AsSingle();
            // The nested Transitions classes are bound as singletons of their own beside their
            // outer managers, so the container injects them separately.
            Container.BindInterfacesAndSelfTo<StopTrainingManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<ScoreItemsForGameOver>().AsSingle();
            Container.BindInterfacesAndSelfTo<NewYearWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<NewYearWindowManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<NewYearInfoWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow.Transitions>().AsSingle();
        }

        private void EnemiesWindows()
        {
            // These four views are the scene objects from the fields above. Each goes through
            // BindInterfaceWindow in the same way as the windows of the other parts.
            BindInterfaceWindow(_daysView);
            BindInterfaceWindow(_timeOfferIconPanel);
            BindInterfaceWindow(_newYearWindow);
            BindInterfaceWindow(_newYearInfoWindow);
        }

        private void EnemiesOthers()
        {
            Container.BindInstance(_enemyManagers);
            Container.BindInstance(_enemiesOnIslands);
            Container.BindInstance(_enemyFabric);
            Container.BindInstance(_enemySpawing);
            Container.BindInstance(_timeOffers);
            Container.BindInstance(_timeOffersGraphics);
            Container.BindInstance(_modernShop);
            Container.BindInstance(_audioMixer);
            // Sun and Boat are not fields. Each is taken from a component already in the scene
            // hierarchy and shared as one instance.
            Container.Bind<Sun>().FromComponentInHierarchy().AsSingle();
            Container.Bind<Boat>().FromComponentInHierarchy().AsSingle();
        }
    }
}
