/*
 * Zenject installer binding ShowFreeCoinsManager and its nested Transitions as single instances
 * under their interfaces and own types, and declaring the nested Set and Hide signals.
 */
using Zenject;

namespace Survival.ShowFreeCoins
{
    public class ShowFreeCoinsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<ShowFreeCoinsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ShowFreeCoinsManager.Transitions>().AsSingle();
            
            Container.DeclareSignal<ShowFreeCoinsManager.Set>();
            Container.DeclareSignal<ShowFreeCoinsManager.Hide>();
        }
    }
}
