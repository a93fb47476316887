// Stand-in for the Unity engine's object registry, activation (Awake/OnEnable/OnDisable), destruction and scene bookkeeping, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Internal
{
    internal static class Engine
    {
        private static readonly List<SceneData> _scenes = new List<SceneData>();
        private static readonly List<MonoBehaviour> _live = new List<MonoBehaviour>();
        private static readonly List<ScriptableObject> _scriptableObjects = new List<ScriptableObject>();
        private static readonly List<GameObject> _pendingActivation = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> _pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static int _batchDepth;

        static Engine()
        {
            CreateDefaultScene();
        }

        public static SceneData ActiveScene { get; set; }

        public static SceneData BuildingScene { get; set; }

        public static IReadOnlyList<SceneData> Scenes => _scenes;

        public static SceneData SceneForNewObjects => BuildingScene ?? ActiveScene;

        private static void CreateDefaultScene()
        {
            SceneData s = new SceneData("Untitled", -1, true);
            _scenes.Add(s);
            ActiveScene = s;
        }

        public static void AddScene(SceneData s) => _scenes.Add(s);

        public static void RemoveScene(SceneData s)
        {
            s.IsLoaded = false;
            _scenes.Remove(s);
        }

        // ---- roots ----

        public static void AddRoot(GameObject go, SceneData scene)
        {
            go._rootScene = scene ?? ActiveScene;
            go._rootScene.Roots.Add(go);
        }

        public static void RemoveRoot(GameObject go)
        {
            if (go._rootScene != null)
            {
                go._rootScene.Roots.Remove(go);
                go._rootScene = null;
            }
        }

        public static void MoveRootToScene(GameObject go, SceneData scene)
        {
            if (go.transform.parent != null || ReferenceEquals(go._rootScene, scene))
            {
                return;
            }
            RemoveRoot(go);
            AddRoot(go, scene);
            Reconcile(go);
        }

        public static IList<Transform> RootTransforms(GameObject go)
        {
            SceneData s = go._rootScene;
            return s == null ? new List<Transform> { go.transform } : s.Roots.Select(r => r.transform).ToList();
        }

        public static void SetRootIndex(GameObject go, int index)
        {
            SceneData s = go._rootScene;
            if (s == null)
            {
                return;
            }
            s.Roots.Remove(go);
            s.Roots.Insert(Mathf.Clamp(index, 0, s.Roots.Count), go);
        }

        public static IEnumerable<SceneData> LoadedScenesWithDontDestroy()
        {
            foreach (SceneData s in _scenes.ToArray())
            {
                yield return s;
            }
            yield return SceneData.DontDestroy;
        }

        public static IEnumerable<GameObject> LoadedRoots() => LoadedScenesWithDontDestroy().SelectMany(s => s.Roots.ToArray());

        public static IEnumerable<GameObject> LoadedObjects(bool includeInactive)
        {
            foreach (GameObject root in LoadedRoots())
            {
                foreach (GameObject go in Tree(root, includeInactive))
                {
                    yield return go;
                }
            }
        }

        public static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeSelf)
            {
                yield break;
            }
            yield return go;
            foreach (Transform child in go.transform._children.ToArray())
            {
                foreach (GameObject g in Tree(child.gameObject, includeInactive))
                {
                    yield return g;
                }
            }
        }

        public static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                return LoadedObjects(includeInactive).Cast<Object>().ToList();
            }
            List<Object> result = LoadedObjects(includeInactive)
                .SelectMany(g => g._components)
                .Where(type.IsInstanceOfType)
                .Cast<Object>()
                .ToList();
            result.AddRange(_scriptableObjects.Where(type.IsInstanceOfType).Where(o => !o._destroyed));
            return result;
        }

        // ---- activation ----

        public static void BeginBatch() => _batchDepth++;

        public static void EndBatch()
        {
            _batchDepth--;
            if (_batchDepth == 0 && _pendingActivation.Count > 0)
            {
                GameObject[] pending = _pendingActivation.ToArray();
                _pendingActivation.Clear();
                ReconcileNow(pending);
            }
        }

        public static void Reconcile(GameObject go)
        {
            if (_batchDepth > 0)
            {
                Disable(go);
                if (!_pendingActivation.Contains(go))
                {
                    _pendingActivation.Add(go);
                }
                return;
            }
            ReconcileNow(new[] { go });
        }

        private static bool InLoadedScene(GameObject go)
        {
            SceneData s = go.RootScene;
            return s != null && s.IsLoaded;
        }

        private static bool ShouldEnable(MonoBehaviour mb)
        {
            GameObject go = mb._gameObject;
            return !mb._destroyed && go != null && mb.enabled && go.activeInHierarchy && InLoadedScene(go);
        }

        private static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
        {
            return Tree(go, true).SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();
        }

        private static void Disable(GameObject go)
        {
            foreach (MonoBehaviour mb in Behaviours(go))
            {
                if (mb._enableSent && !ShouldEnable(mb))
                {
                    mb._enableSent = false;
                    if (!mb._gameObject.activeInHierarchy || !InLoadedScene(mb._gameObject))
                    {
                        mb.StopAllCoroutines();
                    }
                    Messages.Send(mb, Message.OnDisable);
                }
            }
        }

        private static void ReconcileNow(GameObject[] roots)
        {
            foreach (GameObject go in roots)
            {
                if (!go._destroyed)
                {
                    Disable(go);
                }
            }
            List<MonoBehaviour> todo = new List<MonoBehaviour>();
            HashSet<MonoBehaviour> seen = new HashSet<MonoBehaviour>();
            foreach (GameObject go in roots)
            {
                if (go._destroyed)
                {
                    continue;
                }
                foreach (MonoBehaviour mb in Behaviours(go))
                {
                    bool alive = mb._gameObject.activeInHierarchy && InLoadedScene(mb._gameObject);
                    if (alive && (!mb._awoken || (!mb._enableSent && mb.enabled)) && seen.Add(mb))
                    {
                        todo.Add(mb);
                    }
                }
            }
            foreach (MonoBehaviour mb in todo.OrderBy(m => Messages.ExecutionOrder(m.GetType())))
            {
                if (mb._destroyed || !mb._gameObject.activeInHierarchy || !InLoadedScene(mb._gameObject))
                {
                    continue;
                }
                if (!mb._awoken)
                {
                    mb._awoken = true;
                    AddLive(mb);
                    Messages.Send(mb, Message.Awake);
                }
                if (!mb._enableSent && ShouldEnable(mb))
                {
                    mb._enableSent = true;
                    Messages.Send(mb, Message.OnEnable);
                }
            }
        }

        private static void AddLive(MonoBehaviour mb)
        {
            mb._order = Messages.ExecutionOrder(mb.GetType());
            int i = _live.Count;
            while (i > 0 && _live[i - 1]._order > mb._order)
            {
                i--;
            }
            _live.Insert(i, mb);
        }

        public static MonoBehaviour[] LiveBehaviours() => _live.ToArray();

        public static void RegisterScriptableObject(ScriptableObject so)
        {
            _scriptableObjects.Add(so);
            Messages.Send(so, Message.Awake);
            Messages.Send(so, Message.OnEnable);
        }

        // ---- destruction ----

        public static void ScheduleDestroy(Object obj, float delay)
        {
            float due = Time.time + Math.Max(0f, delay);
            for (int i = 0; i < _pendingDestroy.Count; i++)
            {
                if (ReferenceEquals(_pendingDestroy[i].Key, obj))
                {
                    if (_pendingDestroy[i].Value > due)
                    {
                        _pendingDestroy[i] = new KeyValuePair<Object, float>(obj, due);
                    }
                    return;
                }
            }
            _pendingDestroy.Add(new KeyValuePair<Object, float>(obj, due));
        }

        public static void FlushDestroys()
        {
            KeyValuePair<Object, float>[] due = _pendingDestroy.Where(p => p.Value <= Time.time).ToArray();
            _pendingDestroy.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due)
            {
                if (Object.IsAlive(p.Key))
                {
                    DestroyNow(p.Key);
                }
            }
        }

        public static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                case ScriptableObject so:
                    Messages.Send(so, Message.OnDisable);
                    Messages.Send(so, Message.OnDestroy);
                    so._destroyed = true;
                    _scriptableObjects.Remove(so);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = Tree(go, true).ToList();
            List<MonoBehaviour> behaviours = tree.SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb._enableSent)
                {
                    mb._enableSent = false;
                    mb.StopAllCoroutines();
                    Messages.Send(mb, Message.OnDisable);
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb._awoken && !mb._destroyed)
                {
                    Messages.Send(mb, Message.OnDestroy);
                }
            }
            if (go.transform._parent != null)
            {
                go.transform._parent._children.Remove(go.transform);
                go.transform._parent = null;
            }
            RemoveRoot(go);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g._components)
                {
                    MarkDestroyed(c);
                }
                g._destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb._enableSent)
                {
                    mb._enableSent = false;
                    Messages.Send(mb, Message.OnDisable);
                }
                if (mb._awoken)
                {
                    Messages.Send(mb, Message.OnDestroy);
                }
            }
            if (c._gameObject != null)
            {
                c._gameObject._components.Remove(c);
            }
            MarkDestroyed(c);
        }

        private static void MarkDestroyed(Component c)
        {
            c._destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb._invokes.Clear();
                _live.Remove(mb);
            }
        }

        // Everything goes, the DontDestroyOnLoad objects too; scenes start again from an empty default one.
        public static void Reset()
        {
            _pendingActivation.Clear();
            _pendingDestroy.Clear();
            _batchDepth = 0;
            BuildingScene = null;
            foreach (SceneData s in _scenes.ToArray().Concat(new[] { SceneData.DontDestroy, SceneData.Assets }))
            {
                foreach (GameObject root in s.Roots.ToArray())
                {
                    if (!root._destroyed)
                    {
                        DestroyGameObject(root);
                    }
                }
                s.Roots.Clear();
            }
            foreach (ScriptableObject so in _scriptableObjects.ToArray())
            {
                DestroyNow(so);
            }
            _scriptableObjects.Clear();
            _live.Clear();
            foreach (SceneData s in _scenes.ToArray())
            {
                RemoveScene(s);
            }
            CreateDefaultScene();
        }
    }
}
