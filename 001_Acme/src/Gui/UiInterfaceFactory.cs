/*
 * A Zenject factory that instantiates the injected prefab directly under the UIHudInterface
 * transform, copies the root's layer onto it and returns its T component.
 */
using UnityEngine;
using Zenject;

namespace Acme.Gui
{
    public class UiInterfaceFactory<T> : IFactory<T> where T : Object
    {
        private readonly UIHudInterface _root;
        private readonly DiContainer _container;
        private readonly T _prefab;

        [Inject]
        public UiInterfaceFactory(UIHudInterface root, DiContainer container, T prefab)
        {
            _root = root;
            _container = container;
            _prefab = prefab;
        }

        public T Create()
        {
            var child = _container.InstantiatePrefab(_prefab, _root.transform);
            // Only the instance's root object takes the layer; its children keep theirs.
            child.layer = _root.gameObject.layer;
            return child.GetComponent<T>();
        }
    }
}
