// Stand-in for the Unity engine's scene management (Scene, SceneManager, LoadSceneMode): scenes are the build actions registered through StandIn.RegisterScene, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.Internal;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly SceneData _data;

        internal Scene(SceneData data) => _data = data;

        internal SceneData Data => _data;

        public int handle => _data != null ? _data.Handle : 0;

        public string name => _data != null ? _data.Name : null;

        public int buildIndex => _data != null ? _data.BuildIndex : -1;

        public bool isLoaded => _data != null && _data.IsLoaded;

        public int rootCount => _data != null ? _data.Roots.Count : 0;

        public bool IsValid() => _data != null && _data.IsValid;

        public GameObject[] GetRootGameObjects()
        {
            if (_data == null || !_data.IsLoaded)
            {
                throw new ArgumentException("The scene is not loaded.");
            }
            return _data.Roots.ToArray();
        }

        public bool Equals(Scene other) => ReferenceEquals(_data, other._data);

        public override bool Equals(object obj) => obj is Scene other && Equals(other);

        public override int GetHashCode() => handle;

        public static bool operator ==(Scene a, Scene b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return !a.Equals(b);
        }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => Engine.Scenes.Count;

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.Data == null || !scene.isLoaded || !Engine.Scenes.Contains(scene.Data))
            {
                return false;
            }
            SceneData old = Engine.ActiveScene;
            Engine.ActiveScene = scene.Data;
            if (!ReferenceEquals(old, scene.Data))
            {
                RaiseActiveSceneChanged(new Scene(old), scene);
            }
            return true;
        }

        public static Scene GetSceneByName(string name) => new Scene(Engine.Scenes.FirstOrDefault(s => s.Name == name));

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            return new Scene(Engine.Scenes.FirstOrDefault(s => s.BuildIndex == buildIndex && buildIndex >= 0));
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            SceneLoader.Request(SceneLoader.IndexOf(sceneName), sceneName, mode, null);
        }

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            SceneLoader.Request(sceneBuildIndex, "#" + sceneBuildIndex, mode, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            SceneLoader.Request(SceneLoader.IndexOf(sceneName), sceneName, mode, op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            SceneLoader.Request(sceneBuildIndex, "#" + sceneBuildIndex, mode, op);
            return op;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go == null || scene.Data == null || !scene.isLoaded)
            {
                throw new ArgumentException("MoveGameObjectToScene needs a GameObject and a loaded scene.");
            }
            Engine.MoveRootToScene(go, scene.Data);
        }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) => Safe(() => sceneLoaded?.Invoke(scene, mode));

        internal static void RaiseUnloaded(Scene scene) => Safe(() => sceneUnloaded?.Invoke(scene));

        internal static void RaiseActiveSceneChanged(Scene from, Scene to) => Safe(() => activeSceneChanged?.Invoke(from, to));

        private static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
