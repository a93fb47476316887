/*
 * A Zenject factory that instantiates the injected prefab under the first child of the
 * UIHudController, gives it the HUD's layer and returns its T component. If the prefab is missing,
 * it logs an error naming the HUD and that child and returns default.
 */
using UnityEngine;
using Zenject;

namespace Acme.Gui
{
    public class UiControllerFactory<T> : IFactory<T> where T : Object
    {
        private readonly UIHudController _root;
        private readonly DiContainer _container;
        private readonly T _prefab;

        [Inject]
        public UiControllerFactory(UIHudController root, DiContainer container, T prefab)
        {
            _root = root;
            _container = container;
            _prefab = prefab;
        }

        public T Create()
        {
            if(_prefab == null)
            {
                Debug.LogErrorFormat("[{0}]| parrent = {1}, child = {2}. Prefab == null\n",
                    this.GetType(), _root.name, _root.transform.GetChild(0).name);
                return default;
            }
            // The HUD must have at least one child, because GetChild(0) throws otherwise.
            var child = _container.InstantiatePrefab(_prefab, _root.transform.GetChild(0));
            // Only the new root object takes the layer; its children keep their own.
            child.layer = _root.gameObject.layer;
            return child.GetComponent<T>();
        }
    }
}
