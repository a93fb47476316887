using Acme.Gui;
using Acme.Joys;
using Acme.Localization;
using Acme.Market;
using Acme.Merchant;
using Acme.NativeAdvertising;
using Acme.NativeAdvertising.Installer;
using Acme.Rewards.Enums;
using Acme.Rewards.Models;
using Acme.Timer;
using DefaultNamespace;
using Installers;
using StandIns.TimeServer;
using Survival.Drag;
using Survival.MapEvents;
using Survival.Models;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Example
{
    /// <summary>
    /// The scenes of the game as the engine's scene files would make them: the ProjectContext
    /// prefab with its installers and their assets, and one builder a scene.
    /// </summary>
    public static class Scenes
    {
        public const string TimeHost = "timeserver.example";

        public static readonly string[] Names = {"Splash", "Map", "Game", "GameOver"};

        private static TimeServer _timeServer;

        /// <summary>
        /// Starts the local time server, points the game's time host at it, and registers the
        /// ProjectContext prefab and the scenes.
        /// </summary>
        public static void Register()
        {
            if (_timeServer == null)
            {
                _timeServer = new TimeServer();
            }

            StandIn.Hosts[TimeHost] = _timeServer.Address;
            StandIn.RegisterResource("ProjectContext", ProjectContextPrefab());
            StandIn.RegisterScene("Splash", SplashScene.Build);
            StandIn.RegisterScene("Map", MapScene.Build);
            StandIn.RegisterScene("Game", GameScene.Build);
            StandIn.RegisterScene("GameOver", GameOverScene.Build);
        }

        private static GameObject ProjectContextPrefab()
        {
            var prefab = StandIn.CreatePrefab("ProjectContext", typeof(ProjectContext));

            var project = prefab.AddComponent<ProjectInstaller>();
            Assets.Set(project, "_dataPassword", "raft.saves");
            Assets.Set(project, "_marketUids", Assets.Acme<MarketUidsDataBase>("MarketUidsDataBase"));
            Assets.Set(project, "_goods", Assets.Acme<GoodsDataBase>("GoodsDataBase"));
            Assets.Set(project, "_subscriptions", Assets.Acme<SubscriptionsDataBase>("SubscriptionsDataBase"));
            Assets.Set(project, "_validatorSettings", Assets.Acme<ValidatorSettingsDataBase>("ValidatorSettingsDataBase"));
            Assets.Set(project, "_products", Assets.Acme<Products>("ProductsDataBase"));
            Assets.Set(project, "_purchases", Assets.Acme<Purchases>("PurchasesDataBase"));
            Assets.Set(project, "_timeApiUrl", "http://" + TimeHost + "/t/info.txt");
            Assets.Set(project, "_rewards", new[]
            {
                new RandomReward {Kind = RewardType.Coins, Amount = 50, Chance = 3},
                new RandomReward {Kind = RewardType.Coins, Amount = 200, Chance = 1}
            });
            Assets.Set(project, "_joys", Assets.Acme<JoysPlayerSettings>("JoysPlayerSettings"));
            Assets.Set(project, "_nativeBanner", Assets.Prefab<UINativeBanner>());

            var localization = prefab.AddComponent<LocalizationInstaller>();
            Assets.Set(localization, "_data", new[] {Assets.Acme<PlainLocalizationData>("Localization")});
            Assets.Set(localization, "_groups", Assets.Acme<LanguageGroups>("Languages"));

            var timers = prefab.AddComponent<TimersInstaller>();
            Assets.Set(timers, "_timers", Assets.Acme<Timers>("Timers"));

            var native = prefab.AddComponent<NativeInstaller>();

            var context = prefab.GetComponent<ProjectContext>();
            context.Installers = new MonoInstaller[] {project, localization, timers, native};
            GameProject(prefab, project, context);
            return prefab;
        }

        /// <summary>
        /// The game's part of the ProjectContext: the Loading cover and the ad splash (inactive
        /// children of the context, kept across scenes), the save keys (SettingsPrefs, installed
        /// before any scene is built) and the game data (items, backpack and map event settings).
        /// </summary>
        private static void GameProject(GameObject prefab, ProjectInstaller project, ProjectContext context)
        {
            var loading = Assets.Prefab<Loading>();
            var cover = StandIn.CreatePrefab("Cover");
            cover.transform.SetParent(loading.transform, false);
            cover.SetActive(false);
            Assets.Set(loading, "_cover", cover);
            loading.transform.SetParent(prefab.transform, false);
            Assets.Set(project, "_loading", loading);

            var splash = Assets.Prefab<AdvertiseSplash>();
            splash.gameObject.SetActive(false);
            splash.transform.SetParent(prefab.transform, false);
            Assets.Set(project, "_advertiseSplash", splash);

            var data = ScriptableObject.CreateInstance<GameDataInstaller>();
            Assets.Set(data, "_items", Assets.Survival<Items>("Items"));
            Assets.Set(data, "_settings", Assets.Survival<ExtendableBackpackSettings>("ExtendableBackpackSettings"));
            Assets.Set(data, "_eventsSetting", Assets.Survival<LocationEventsSetting>("LocationEventsSetting"));
            context.ScriptableObjectInstallers = new ScriptableObjectInstaller[] {Assets.Survival<SettingsPrefs>("SettingsPrefs"), data};
        }

        /// <summary>
        /// What every scene holds: its SceneContext with the scene's installer, and the HUD the
        /// window factories build under (UIHudController with its canvas scaler and the parent of
        /// the controllers, UIHudInterface).
        /// </summary>
        public static T NewScene<T>() where T : MonoInstaller
        {
            var hud = new GameObject("UIHudController", typeof(RectTransform), typeof(CanvasScaler), typeof(UIHudController));
            new GameObject("Controllers", typeof(RectTransform)).transform.SetParent(hud.transform, false);
            new GameObject("UIHudInterface", typeof(RectTransform), typeof(UIHudInterface));

            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            var installer = context.gameObject.AddComponent<T>();
            context.Installers = new MonoInstaller[] {installer};
            return installer;
        }
    }
}
