using Acme.Gui;
using Acme.Gui.Controllers;
using Spreadsheets.Stepables;

namespace Installers
{
    /// <summary>
    /// The raft scene: the GUI navigation, the stepper and the HUD, then the game's parts, each in
    /// its own file of this class (construction, core, enemies and days, the rest, the world map).
    /// </summary>
    public partial class GameInstaller : BaseMonoInstaller
    {
        protected override void InstallManagers()
        {
            Container.BindInterfacesAndSelfTo<WindowsController>().AsSingle();
            Container.BindInterfacesAndSelfTo<NavigationStack>().AsSingle();
            Container.BindInterfacesAndSelfTo<PrefabsFactory>().AsSingle();
            Container.BindInterfacesAndSelfTo<StepRunner>().AsSingle();
            ConstructManagers();
            CoreManagers();
            EnemiesManagers();
            RestManagers();
            WorldMapManagers();
        }

        protected override void InstallWindows()
        {
            ConstructWindows();
            CoreWindows();
            EnemiesWindows();
            RestWindows();
            WorldMapWindows();
        }

        protected override void InstallSignals()
        {
            SceneSignals.Declare(Container);
        }

        protected override void InstallOthers()
        {
            Container.Bind<UIHudController>().FromComponentInHierarchy().AsSingle();
            Container.Bind<UIHudInterface>().FromComponentInHierarchy().AsSingle();
            ConstructOthers();
            CoreOthers();
            EnemiesOthers();
            RestOthers();
            WorldMapOthers();
        }
    }
}
