// Stand-in for the Unity engine's scene loading: registered build actions run with Awake/OnEnable batched, old scenes are destroyed, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Internal
{
    internal static class SceneLoader
    {
        private sealed class Request_
        {
            public int Index;
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        public static readonly List<KeyValuePair<string, Action>> Registered = new List<KeyValuePair<string, Action>>();
        private static readonly List<Request_> _queue = new List<Request_>();
        private static int _loading;

        public static int IndexOf(string name) => Registered.FindIndex(p => p.Key == name);

        public static void Register(string name, Action build)
        {
            int i = IndexOf(name);
            if (i >= 0)
            {
                Registered[i] = new KeyValuePair<string, Action>(name, build);
            }
            else
            {
                Registered.Add(new KeyValuePair<string, Action>(name, build));
            }
        }

        public static void Request(int index, string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (index < 0 || index >= Registered.Count)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings (StandIn.RegisterScene).");
                op?.Complete();
                return;
            }
            _queue.Add(new Request_ { Index = index, Name = Registered[index].Key, Mode = mode, Operation = op });
            // Outside the frame loop, a synchronous load finishes before Request returns. Unity's
            // SceneManager.LoadScene instead loads the scene in the next frame.
            if (op == null && !StandIn.InStep && _loading == 0)
            {
                ProcessQueue(false);
            }
        }

        public static void Reset()
        {
            _queue.Clear();
            _loading = 0;
        }

        // Runs at the end of a frame, or at once for a synchronous load made outside the frame loop.
        public static void ProcessQueue(bool endOfFrame)
        {
            while (_queue.Count > 0)
            {
                Request_ next = _queue.FirstOrDefault(r => r.Operation == null || (endOfFrame && r.Operation.allowSceneActivation));
                if (next == null)
                {
                    foreach (Request_ r in _queue)
                    {
                        // Held asynchronous loads are set straight to 0.9 and get no values in
                        // between. 0.9 is also where Unity's progress stops while
                        // allowSceneActivation is false.
                        r.Operation.progress = 0.9f;
                    }
                    return;
                }
                _queue.Remove(next);
                Load(next.Index, next.Mode);
                next.Operation?.Complete();
            }
        }

        private static void Load(int index, LoadSceneMode mode)
        {
            _loading++;
            try
            {
                Engine.FlushDestroys();
                if (mode == LoadSceneMode.Single)
                {
                    foreach (SceneData old in Engine.Scenes.ToArray())
                    {
                        Unload(old);
                    }
                }
                string name = Registered[index].Key;
                SceneData scene = new SceneData(name, index, true);
                Engine.AddScene(scene);
                if (mode == LoadSceneMode.Single)
                {
                    SceneData previous = Engine.ActiveScene;
                    Engine.ActiveScene = scene;
                    SceneManager.RaiseActiveSceneChanged(new Scene(previous), new Scene(scene));
                }
                SceneData building = Engine.BuildingScene;
                Engine.BuildingScene = scene;
                Engine.BeginBatch();
                try
                {
                    Registered[index].Value?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    Engine.BuildingScene = building;
                    Engine.EndBatch();
                }
                Time._levelLoadTime = Time.time;
                SceneManager.RaiseLoaded(new Scene(scene), mode);
            }
            finally
            {
                _loading--;
            }
        }

        public static void Unload(SceneData scene)
        {
            foreach (GameObject root in scene.Roots.ToArray())
            {
                if (!root._destroyed)
                {
                    Engine.DestroyNow(root);
                }
            }
            Engine.RemoveScene(scene);
            if (ReferenceEquals(Engine.ActiveScene, scene) && Engine.Scenes.Count > 0)
            {
                Engine.ActiveScene = Engine.Scenes[0];
            }
            SceneManager.RaiseUnloaded(new Scene(scene));
        }
    }
}
