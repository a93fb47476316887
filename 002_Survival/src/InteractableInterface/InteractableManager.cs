using System;
using System.Collections.Generic;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using InteractableInterface.Signals;
using InteractableInterface.View;
using UnityEngine;

namespace InteractableInterface
{
    /// <summary>
    /// Keeps the interactable elements of the scene by path (the uid of the window holding them)
    /// and component uid, and hides the pointer while another screen (e.g. a dialog) covers it.
    /// </summary>
    public class InteractableManager : IDisposable
    {
        private readonly InteractableView _view;
        private readonly UpdateInterfaceTree _updateTree;
        private readonly RegisterInteractable _register;
        private readonly UnregisterInteractable _unregister;
        private readonly Dictionary<string, ComponentData> _components = new Dictionary<string, ComponentData>();
        private readonly List<ComponentData> _hidden = new List<ComponentData>();
        private bool _isVisible = true;

        public InteractableManager(InteractableView view, UpdateInterfaceTree updateTree,
            RegisterInteractable register, UnregisterInteractable unregister)
        {
            _view = view;
            _updateTree = updateTree;
            _register = register;
            _unregister = unregister;
            _updateTree.Listen(Refresh);
            _register.Listen(OnRegister);
            _unregister.Listen(OnUnregister);
        }

        public void Dispose()
        {
            _updateTree.Unlisten(Refresh);
            _register.Unlisten(OnRegister);
            _unregister.Unlisten(OnUnregister);
        }

        /// <summary>
        /// Hiding deselects every selected element and remembers it; showing selects them again.
        /// </summary>
        public void SetVisible(bool on)
        {
            if (_isVisible == on)
                return;

            _isVisible = on;
            _view.SetVisible(on);
            if (!on)
            {
                Refresh();
                foreach (var data in _components.Values)
                {
                    if (!data.IComponent.IsSelected)
                        continue;
                    _hidden.Add(data);
                    _view.Deselect(data);
                }
                return;
            }

            foreach (var data in _hidden)
            {
                if (data.Transform != null)
                    _view.Select(data, data.IComponent.Path == _view.WindowUid);
            }
            _hidden.Clear();
        }

        /// <summary>
        /// The element's transform, or null when no element has this path and uid.
        /// </summary>
        public Transform GetComponentTransform(string path, string uid)
        {
            if (!_components.TryGetValue(Key(path, uid), out var data) || data.Transform == null)
            {
                Refresh();
                _components.TryGetValue(Key(path, uid), out data);
            }

            return data == null ? null : data.Transform;
        }

        /// <summary>
        /// Rescans the scene: each element's path becomes the uid of the nearest window above it.
        /// </summary>
        private void Refresh()
        {
            _components.Clear();
            foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true))
            {
                if (behaviour is IInteractableComponent component && component.ComponentUid != null)
                {
                    var window = FindWindow(behaviour.transform);
                    if (window != null)
                        component.Path = window.WindowUid;
                    _components[Key(component.Path, component.ComponentUid)] = new ComponentData(component, behaviour.transform);
                }
            }
        }

        private void OnRegister(string path, string uid)
        {
            if (!_components.ContainsKey(Key(path, uid)))
                Refresh();
        }

        private void OnUnregister(string path, string uid)
        {
            _components.Remove(Key(path, uid));
        }

        private static IInteractableWindow FindWindow(Transform transform)
        {
            for (var parent = transform; parent != null; parent = parent.parent)
            {
                foreach (var behaviour in parent.GetComponents<MonoBehaviour>())
                {
                    if (behaviour is IInteractableWindow window)
                        return window;
                }
            }
            return null;
        }

        private static string Key(string path, string uid) => path + "/" + uid;
    }
}
