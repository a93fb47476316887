/*
 * Wires the GameOver scene into the Zenject container: window plumbing, the statistics and respawn
 * window managers with their transitions, dublons, regular purchases, ad showing and the attention
 * alert. The serialized views go through BindInterfaceWindow, the HUD parts are looked up in the
 * scene, and the settings asset and audio mixer are bound as given. The installer also binds
 * itself as IInitializable, so Zenject calls Initialize once the container is built, and that
 * opens the statistics window first.
 */
using Acme.Gui;
using Acme.Gui.Controllers;
using DefaultNamespace;
using Dublons;
using Dublons.Signals;
using Spreadsheets.Stepables;
using Survival.GameOver;
using Survival.Models;
using Survival.Views.UIView;
using Survival.Windows;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Installers
{
    /// <summary>
    /// The GameOver scene: the statistics of the run, opened when the scene starts, then the
    /// respawn choice (paid in dublons, or dublons for a video from its bank button).
    /// </summary>
    public class GameOverInstaller : BaseMonoInstaller, IInitializable
    {
        [SerializeField]
        private StatisticsWindowView _statisticsWindow;

        [SerializeField]
        private RespawnWindowView _respawnWindow;

        [SerializeField]
        private UIAlertAttentionPopup _alertAttentionPopup;

        [SerializeField]
        private StatusesSettings _statusesSettings;

        [SerializeField]
        private AudioMixer _audioMixer;

        protected override void InstallManagers()
        {
            // Registers only this component's interfaces, IInitializable among them; that
            // registration is what makes Zenject call Initialize.
            Container.BindInterfacesTo<GameOverInstaller>().FromInstance(this);
            Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
            Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<StepRunner>().AsSingle();
            Container.BindInterfacesAndSelfTo<StatisticsWindowManager>().AsSingle();
            // The nested Transitions type is its own singleton, so it can be resolved separately
            // from its manager.
            Container.BindInterfacesAndSelfTo<StatisticsWindowManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<RespawnWindowManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DublonsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RegularIAPsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow>().AsSingle();
            Container.BindInterfacesAndSelfTo<AlertAttentionPopupManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AdvertiseShow.Transitions>().AsSingle();
        }

        /// <summary>
        /// Opens the statistics once the scene has started.
        /// </summary>
        public void Initialize()
        {
            // Resolved on demand here, because by this point every binding above exists.
            Container.Resolve<WindowsController>().Window<StatisticsWindowManager>().Fire();
        }

        protected override void InstallWindows()
        {
            BindInterfaceWindow(_statisticsWindow);
            BindInterfaceWindow(_respawnWindow);
            BindInterfaceWindow(_alertAttentionPopup);
        }

        protected override void InstallSignals()
        {
            SceneSignals.Declare(Container);
            Container.BindInterfacesAndSelfTo<DublonSignals>().AsSingle();
        }

        protected override void InstallOthers()
        {
            // Found among the components already in the scene rather than created by the
            // container.
            Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
            Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();
            // The serialized assets are bound as single instances, so any class asking for
            // StatusesSettings or AudioMixer receives these.
            Container.BindInstance(_statusesSettings);
            Container.BindInstance(_audioMixer);
        }
    }
}
