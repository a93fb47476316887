/*
 * An asset installer that instantiates UI prefabs through the container. It provides one shared
 * link popup, one description view per list entry (handed only to DescriptionManager), and a
 * station push listener that is created eagerly.
 */
using System.Collections.Generic;
using InteractableDescription.Views;
using Survival.Components;
using UnityEngine;
using Zenject;
namespace InteractableDescription.Installer
{
    [CreateAssetMenu(menuName = "Description/PrefabInstaller", fileName = "PrefabInstaller")]
    public class DescriptionPrefabInstaller : ScriptableObjectInstaller<DescriptionPrefabInstaller>
    {
        [SerializeField] private LinkObjectDescription _linkDescription;
        [SerializeField] private List<BaseDescription> _descriptions;
        [SerializeField] private LocalPushNotification.StationPush.StationPushListener _stationPush;
        public override void InstallBindings()
        {
            // FromComponentInNewPrefab instantiates the prefab and injects its components.
            // AsSingle keeps one popup shared by every consumer, such as LinkComponent.
            Container.Bind<LinkObjectDescription>().FromComponentInNewPrefab(_linkDescription).AsSingle();

            foreach (var description in _descriptions)
            {
                // Each list entry adds one more BaseDescription binding, so DescriptionManager
                // gets one new view per entry. An empty list gives it none.
                Container.Bind<BaseDescription>().FromComponentInNewPrefab(description).WhenInjectedInto<DescriptionManager>();
            }
            // NonLazy makes the listener prefab spawn at install time, and it is also bound under
            // each interface it implements.
            Container.BindInterfacesAndSelfTo<LocalPushNotification.StationPush.StationPushListener>().FromComponentInNewPrefab(_stationPush).AsSingle().NonLazy();
        }
    }
}
