using Acme.Gui;
using Acme.Gui.Controllers;
using Spreadsheets.Stepables;
using Survival.Hints;
using Survival.Views.UIView;
using Survival.Windows;
using UnityEngine;

namespace Installers
{
    /// <summary>
    /// The Splash scene: the loading hints, and the premium check (SubscriptionInstaller sits on
    /// this scene's context, where the store's first answer arrives) with the alert of its daily gift.
    /// </summary>
    public class SplashInstaller : BaseMonoInstaller
    {
        [SerializeField]
        private Hints _hints;

        [SerializeField]
        private UIAlertPopup _alertPopup;

        protected override void InstallManagers()
        {
            Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
            Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<StepRunner>().AsSingle();
            Container.BindInterfacesAndSelfTo<AlertPopupManager>().AsSingle();
        }

        protected override void InstallWindows()
        {
            BindInterfaceWindow(_alertPopup);
        }

        protected override void InstallSignals()
        {
            SceneSignals.Declare(Container);
        }

        protected override void InstallOthers()
        {
            Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
            Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();
            _hints.Initialize();
            Container.BindInstance(_hints);
        }
    }
}
