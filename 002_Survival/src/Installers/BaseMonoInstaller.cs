/*
 * Gives scene installers a fixed binding order (managers, windows, signals, then the rest) and
 * helpers that bind a UI window prefab so that requests for its type go through a UI factory.
 */
using System;
using Acme.Gui;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
namespace Installers
{
    public abstract class BaseMonoInstaller : MonoInstaller
    {
        
        /// <summary>
        /// All four steps are abstract, so each subclass supplies them, and the order of calls here
        /// is the order in which bindings reach the container.
        /// </summary>
        public override void InstallBindings()
        {
            InstallManagers();
            InstallWindows();
            InstallSignals();
            InstallOthers();
        }
        
        
        protected abstract void InstallSignals();
        protected abstract void InstallWindows();
        protected abstract void InstallManagers();
        protected abstract void InstallOthers();

        
        
        /// <summary>
        /// Two bindings for T. The raw prefab is visible only when injected into
        /// UiInterfaceFactory&lt;T&gt;. Every other consumer receives one shared T produced by that
        /// factory (AsSingle).
        /// </summary>
        protected void BindInterfaceWindow<T>(T prefab) where T : Object
        {
            if (prefab is MonoBehaviour obj)
            {
                obj.gameObject.SetActive(false);
            }

            Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiInterfaceFactory<T>>();
            Container.Bind<T>().FromFactory<UiInterfaceFactory<T>>().AsSingle();
        }

        /// <summary>
        /// Same scheme as BindInterfaceWindow, but the prefab is routed through
        /// UiControllerFactory&lt;T&gt; instead.
        /// </summary>
        protected void BindControllWindow<T>(T prefab) where T : Object
        {
            if (prefab is MonoBehaviour obj)
            {
                obj.gameObject.SetActive(false);
            }

            Container.Bind<T>().FromMethod(x => prefab).WhenInjectedInto<UiControllerFactory<T>>();
            Container.Bind<T>().FromFactory<UiControllerFactory<T>>().AsSingle();
        }
    }
}
