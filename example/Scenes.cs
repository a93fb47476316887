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
using Installers;
using StandIns.TimeServer;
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

            prefab.GetComponent<ProjectContext>().Installers = new MonoInstaller[] {project, localization, timers, native};
            return prefab;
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
