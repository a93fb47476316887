/*
 * Zenject installer that binds one shared TimersManager, with any interfaces it implements, and
 * the Timers asset assigned in the inspector.
 */
using UnityEngine;
using Zenject;

namespace Acme.Timer
{
    public class TimersInstaller : MonoInstaller
    {
        [SerializeField]
        private Timers _timers;

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<TimersManager>().AsSingle();
            Container.BindInstance<Timers>(_timers).AsSingle();
        }
    }
}
