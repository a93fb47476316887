// Stand-in for the Unity engine's Component and Behaviour base classes, written for this project.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }

        public override string name
        {
            get => _gameObject != null ? _gameObject.name : base.name;
            set
            {
                if (_gameObject != null)
                {
                    _gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public bool CompareTag(string tag) => _gameObject.CompareTag(tag);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => _gameObject.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => _gameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => _gameObject.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type) => _gameObject.GetComponentInParent(type);
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    if (_gameObject != null && !_destroyed)
                    {
                        Internal.Engine.Reconcile(_gameObject);
                    }
                }
            }
        }

        public bool isActiveAndEnabled => !_destroyed && m_Enabled && _gameObject != null && _gameObject.activeInHierarchy;
    }
}
