using Acme.Gui;
using Acme.Gui.Controllers;
using Spreadsheets.Stepables;

namespace Installers
{
    /// <summary>
    /// The Map scene.
    /// </summary>
    public class MapInstaller : BaseMonoInstaller
    {
        protected override void InstallManagers()
        {
            Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
            Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<StepRunner>().AsSingle();
        }

        protected override void InstallWindows()
        {
        }

        protected override void InstallSignals()
        {
            SceneSignals.Declare(Container);
        }

        protected override void InstallOthers()
        {
            Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
            Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();
        }
    }
}
