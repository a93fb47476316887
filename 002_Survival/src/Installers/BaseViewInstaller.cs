/*
 * A ScriptableObject installer that carries the same two window-binding helpers as the scene
 * installer base, so UI prefabs can be bound from a project asset.
 */
using Acme.Gui;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
namespace Installers
{
    public class BaseViewInstaller : ScriptableObjectInstaller<BaseViewInstaller>
    {
        /// <summary>
        /// The prefab reaches only UiControllerFactory&lt;T&gt;, and other consumers get one shared
        /// T built by that factory.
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
        /// <summary>
        /// Same as above, routed through UiInterfaceFactory&lt;T&gt;.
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
    }
}
