/*
 * Declares the description signals and registers six BaseDescriptionManager handlers that are
 * visible only to DescriptionManager. DescriptionManager is bound once, under its own type and its
 * interfaces, and built during container setup.
 */
using InteractableDescription.Abstracts;
using InteractableDescription.Managers;
using InteractableDescription.Signals;
using Zenject;
namespace InteractableDescription.Installer
{
    public class DescriptionInstaller : MonoInstaller<DescriptionInstaller>
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<DescriptionClick>();
            Container.DeclareSignal<DescriptionHide>();
            
            // These six conditional bindings of the same contract add up to multiple bindings that
            // are restricted to DescriptionManager. Each entry builds its concrete manager through
            // GetBase at resolve time.
            Container.Bind<BaseDescriptionManager>().FromMethod(GetBase<LinkDescriptionManager>).WhenInjectedInto<DescriptionManager>();
            Container.Bind<BaseDescriptionManager>().FromMethod(GetBase<QuestDescriptionManager>).WhenInjectedInto<DescriptionManager>();
            Container.Bind<BaseDescriptionManager>().FromMethod(GetBase<ObjectDescriptionManager>).WhenInjectedInto<DescriptionManager>();
            Container.Bind<BaseDescriptionManager>().FromMethod(GetBase<ItemDescriptionManager>).WhenInjectedInto<DescriptionManager>();
            Container.Bind<BaseDescriptionManager>().FromMethod(GetBase<ItemFindDescriptionManager>).WhenInjectedInto<DescriptionManager>();
            Container.Bind<BaseDescriptionManager>().FromMethod(GetBase<FoodDescriptionManager>).WhenInjectedInto<DescriptionManager>();
            
            // NonLazy creates the manager while the container is being set up rather than on first
            // use.
            Container.BindInterfacesAndSelfTo<DescriptionManager>().AsSingle().NonLazy();
        }

        /// <summary>
        /// Binds T as cached in the injecting context's container and resolves it there. This way
        /// the concrete manager's constructor dependencies, such as localization or the quest
        /// manager, come from the container.
        /// </summary>
        private static BaseDescriptionManager GetBase<T>(InjectContext context) where T : BaseDescriptionManager
        {
            context.Container.Bind<T>().AsCached();
            return context.Container.Resolve<T>();
        }
    }
}
