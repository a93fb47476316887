// Stand-in for the Unity engine's GameObject (components, activation, tags, layers, scene, Find), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal Internal.SceneData _rootScene;
        private Transform _transform;
        private string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, Array.Empty<Type>())
        {
        }

        public GameObject(string name, params Type[] components)
        {
            Internal.Engine.BeginBatch();
            try
            {
                this.name = name;
                Init(components.Any(t => typeof(RectTransform).IsAssignableFrom(t)) ? new RectTransform() : new Transform());
                Internal.Engine.AddRoot(this, Internal.Engine.SceneForNewObjects);
                foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                {
                    AddComponent(t);
                }
            }
            finally
            {
                Internal.Engine.EndBatch();
            }
        }

        // Made by the cloner and the prefab factory, which place it themselves.
        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            Init(transform);
        }

        private void Init(Transform transform)
        {
            _transform = transform;
            transform._gameObject = this;
            _components.Add(transform);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        /// <summary>The engine's old name for activeSelf; setting it calls SetActive.</summary>
        public bool active { get => _activeSelf; set => SetActive(value); }
        public bool activeInHierarchy => !_destroyed && _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any non-empty string is accepted as a tag here, while Unity throws for a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get => _tag; set => _tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        /// <summary>
        /// Plain string equality, so an undefined tag just gives false here, while Unity logs an
        /// error for it.
        /// </summary>
        public bool CompareTag(string tag) => _tag == tag;

        // A GameObject's scene is the scene of its root; a prefab asset's scene is not valid.
        public Scene scene => new Scene(RootScene);
        internal Internal.SceneData RootScene => _transform.root.gameObject._rootScene;

        public void SetActive(bool value)
        {
            if (_activeSelf != value && !_destroyed)
            {
                _activeSelf = value;
                Internal.Engine.Reconcile(this);
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (_destroyed)
            {
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return componentType.IsInstanceOfType(_transform) ? _transform : null;
            }
            if (Attribute.IsDefined(componentType, typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogWarning("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            Internal.Engine.BeginBatch();
            try
            {
                foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 }.Where(t => t != null && GetComponent(t) == null))
                    {
                        AddComponent(needed);
                    }
                }
                Component c = (Component)Activator.CreateInstance(componentType, true);
                AttachComponent(c);
                Internal.Engine.Reconcile(this);
                return c;
            }
            finally
            {
                Internal.Engine.EndBatch();
            }
        }

        internal void AttachComponent(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => _components.Where(type.IsInstanceOfType).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => InChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)InParent(typeof(T), includeInactive).FirstOrDefault();
        public Component GetComponentInParent(Type type) => InParent(type, false).FirstOrDefault();

        internal IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return new Component[0];
            }
            return Internal.Engine.Tree(this, includeInactive).SelectMany(g => g._components).Where(type.IsInstanceOfType).ToList();
        }

        private IEnumerable<Component> InParent(Type type, bool includeInactive)
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    foreach (Component c in t.gameObject._components.Where(type.IsInstanceOfType).ToList())
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- find (active objects of the loaded scenes) ----

        // A name, or a path of names separated by '/' (a leading '/' starts at a root).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (!name.Contains("/"))
            {
                return Internal.Engine.LoadedObjects(false).FirstOrDefault(g => g.name == name);
            }
            IEnumerable<GameObject> starts = name.StartsWith("/") ? Internal.Engine.LoadedRoots().Where(r => r.activeSelf) : Internal.Engine.LoadedObjects(false);
            string[] parts = name.TrimStart('/').Split('/');
            string rest = string.Join("/", parts.Skip(1));
            return starts.Where(g => g.name == parts[0])
                .Select(g => rest.Length == 0 ? g.transform : g.transform.Find(rest))
                .FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// An undefined tag gives null here, or an empty array from FindGameObjectsWithTag, while
        /// Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Internal.Engine.LoadedObjects(false).FirstOrDefault(g => g.CompareTag(tag));
        public static GameObject[] FindGameObjectsWithTag(string tag) => Internal.Engine.LoadedObjects(false).Where(g => g.CompareTag(tag)).ToArray();
    }
}
