/*
 * Builds the project-wide Zenject container. It covers the save data service, A/B test and
 * analytics, server time, rewards, store and merchant, the game's pockets, settings and saves, the
 * player, statistics, level loading, ads and local pushes. The data service is created and loaded
 * while the bindings are made, so its contents are ready before anything resolves it. A plain
 * string and an array are bound only for their one consumer. The market controller and push
 * manager are built eagerly, and Initialize, reached through the installer's own IInitializable
 * binding, then starts the market. Signals declared here reach every scene container.
 */
using Acme.AbTest;
using Acme.Analytics;
using Acme.Cloud;
using Acme.Cloud.DataService;
using Acme.Cloud.DataService.Interfaces;
using Acme.DataService;
using Acme.Gui.Signals;
using Acme.Joys;
using Acme.Market;
using Acme.Merchant;
using Acme.NativeAdvertising;
using Acme.Rewards.Controllers;
using Acme.Rewards.Models;
using Acme.Timestamps;
using Adrvertise;
using Advertising;
using Advertising.Enums;
using Push.Local;
using Analytics;
using DefaultNamespace;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Setting.Models;
using Statistics;
using Statistics.Signals;
using Survival.Controllers;
using UnityEngine;
using Zenject;

namespace Installers
{
    /// <summary>
    /// What every scene shares: the save data, analytics, the A/B test, the GUI signals, the
    /// market and merchant, server time, the daily reward and the cloud snapshot; and the game's
    /// player, statistics, scene loading with its Loading cover, ads and pushes. It sits first on the
    /// ProjectContext, before the Localization, Timers and Native installers that use it.
    /// </summary>
    public class ProjectInstaller : BaseMonoInstaller, IInitializable
    {
        /// <summary>
        /// The key handed to EncryptedIOs for reading and writing the saves.
        /// </summary>
        [Header("Save data")]
        [SerializeField]
        private string _dataPassword;

        [Header("Market")]
        [SerializeField]
        private MarketUidsDataBase _marketUids;

        [SerializeField]
        private GoodsDataBase _goods;

        [SerializeField]
        private SubscriptionsDataBase _subscriptions;

        [SerializeField]
        private ValidatorSettingsDataBase _validatorSettings;

        [SerializeField]
        private Products _products;

        [SerializeField]
        private Purchases _purchases;

        [Header("Time and rewards")]
        [SerializeField]
        private string _timeApiUrl;

        [SerializeField]
        private RewardStopwatch.Settings _rewardSettings = new RewardStopwatch.Settings();

        [SerializeField]
        private RandomReward[] _rewards;

        [Header("Others")]
        [SerializeField]
        private JoysPlayerSettings _joys;

        [SerializeField]
        private UINativeBanner _nativeBanner;

        [Header("Game")]
        [SerializeField]
        private Loading _loading;

        [SerializeField]
        private AdvertiseSplash _advertiseSplash;

        protected override void InstallManagers()
        {
            Container.BindInterfacesTo<ProjectInstaller>().FromInstance(this);
            // LoadDataService runs right here, during installation, so every consumer of
            // IDataService shares one already loaded object.
            Container.Bind<IDataService>().FromInstance(LoadDataService());
            Container.BindInterfacesAndSelfTo<AbTestManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnalyticsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnalyticsManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<AsyncProcessor>().AsSingle();
            Container.BindInterfacesAndSelfTo<LongTimeParser>().AsSingle();
            Container.BindInterfacesAndSelfTo<RobustTimestamp>().AsSingle();
            // WhenInjectedInto limits this plain string to RobustTimestamp; without the condition
            // it would answer every string injection in the project.
            Container.BindInstance(_timeApiUrl).WhenInjectedInto<RobustTimestamp>();

            Container.BindInterfacesAndSelfTo<RewardStopwatch>().AsSingle();
            Container.BindInstance(_rewardSettings);
            Container.BindInterfacesAndSelfTo<RewardController>().AsSingle();
            Container.BindInterfacesAndSelfTo<RandomRewardMagic>().AsSingle();
            // The same restriction for the reward table: only RandomRewardMagic receives this
            // array.
            Container.BindInstance(_rewards).WhenInjectedInto<RandomRewardMagic>();
            Container.BindInterfacesAndSelfTo<MerchantRewardUtilizator>().AsSingle();

            Container.BindInterfacesAndSelfTo<UnityIapProvider>().AsSingle();
            Container.BindInterfacesAndSelfTo<ValidationProvider>().AsSingle();
            // NonLazy builds the controller when the container starts, even if no other class asks
            // for it.
            Container.BindInterfacesAndSelfTo<MarketController>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MerchantInventory>().AsSingle();
            Container.BindInterfacesAndSelfTo<MerchantController>().AsSingle();

            // Bound to its own type only; unlike the bindings around it, none of its interfaces
            // are exposed.
            Container.Bind<InventoryPocket>().AsSingle();
            Container.BindInterfacesAndSelfTo<PlayerPocket>().AsSingle();
            Container.BindInterfacesAndSelfTo<GameSettings>().AsSingle();
            Container.BindInterfacesAndSelfTo<SaveGameTypeChecker>().AsSingle();
            Container.BindInterfacesAndSelfTo<SaveGameService>().AsSingle();
            Container.BindInterfacesAndSelfTo<DataManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<PlayerManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<StatisticsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnalyticsRaft>().AsSingle();
            Container.BindInterfacesAndSelfTo<LevelManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseManager>().AsSingle();
            // The ad SDK loads the next video and interstitial by itself once one has been shown.
            Container.BindInstance(AutoPreload.Interstitial | AutoPreload.Video).WhenInjectedInto<AdvertiseManager>();
            // From the start, so the device finds the "PushListener" of a tapped push in every scene.
            Container.BindInterfacesAndSelfTo<PushManager>().AsSingle().NonLazy();
            // The factory runs once because of AsSingle; it casts PushManager.Controller, so
            // resolving throws InvalidCastException if that controller is some other type.
            Container.Bind<LocalPushController>().FromMethod(x => (LocalPushController) x.Container.Resolve<PushManager>().Controller).AsSingle();
        }

        /// <summary>
        /// Opens the store once the project context has started.
        /// </summary>
        public void Initialize()
        {
            // Called through the interface, so the store starts only after the whole container,
            // including the NonLazy MarketController, is built.
            Container.Resolve<IMarketController>().Initialize();
        }

        protected override void InstallWindows()
        {
            // The banner, loading cover and ad splash are serialized objects bound as they are,
            // not built by the container.
            Container.BindInstance(_nativeBanner);
            Container.BindInstance(_loading);
            Container.BindInstance(_advertiseSplash);
        }

        protected override void InstallSignals()
        {
            // Declared on the project container, so these signals can be fired and listened to
            // from any scene's child container.
            Container.DeclareSignal<UnloadLevel>();
            Container.DeclareSignal<OnBack>();
            Container.DeclareSignal<OnBackFull>();
            Container.DeclareSignal<Pause>();
            Container.DeclareSignal<PauseSettings>();
            Container.DeclareSignal<SharkAttacked>();
            Container.DeclareSignal<Acme.Timestamps.Signals.OnTimeFetched>();
            Container.DeclareSignal<StatisticsAdd>();
            Container.DeclareSignal<StatisticsInc>();
            Container.DeclareSignal<StatisticsHappened>();
            Container.DeclareSignal<StatisticEvent>();
        }

        protected override void InstallOthers()
        {
            // The store databases and joys settings are bound as the serialized assets themselves.
            Container.BindInstance(_marketUids);
            Container.BindInstance(_goods);
            Container.BindInstance(_subscriptions);
            Container.BindInstance(_validatorSettings);
            Container.BindInstance(_products);
            Container.BindInstance(_purchases);
            Container.BindInstance(_joys);
        }

        /// <summary>
        /// The saves are kept encrypted in PlayerPrefs, read back once at start.
        /// </summary>
        private IDataService LoadDataService()
        {
            // MockDataService is the inner store wrapped by the encrypting layer, which is given
            // the password.
            var service = new EncryptedIOs(_dataPassword, new MockDataService());
            // Load is called before returning, so the instance bound in InstallManagers already
            // holds the saved data.
            service.Load();
            return service;
        }
    }
}
