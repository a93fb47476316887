/*
 * Binds three Zenject singletons under their interfaces and own types; only GiveMoneyManager is
 * built eagerly through NonLazy.
 */
using UnityEngine;
using Zenject;

public class SubscriptionInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        this.Container.BindInterfacesAndSelfTo<SubscriptionManager>().AsSingle();
        this.Container.BindInterfacesAndSelfTo<GiveMoneyManager>().AsSingle().NonLazy();
        this.Container.BindInterfacesAndSelfTo<GiveMoneyManager.Transitions>().AsSingle();
    }
}
