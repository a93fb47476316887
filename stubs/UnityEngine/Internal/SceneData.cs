// Stand-in for the Unity engine's native scene records (roots, load state), written for this project.
using System.Collections.Generic;

namespace UnityEngine.Internal
{
    internal sealed class SceneData
    {
        private static int _nextHandle = 1;

        public readonly int Handle;
        public readonly string Name;
        public readonly int BuildIndex;
        public readonly List<GameObject> Roots = new List<GameObject>();
        public bool IsLoaded;
        public bool IsValid = true;

        public SceneData(string name, int buildIndex, bool loaded)
        {
            Handle = _nextHandle++;
            Name = name;
            BuildIndex = buildIndex;
            IsLoaded = loaded;
        }

        // Prefab assets: in no scene, never loaded, so they get no messages.
        public static readonly SceneData Assets = new SceneData(null, -1, false) { IsValid = false };

        public static readonly SceneData DontDestroy = new SceneData("DontDestroyOnLoad", -1, true);
    }

    internal sealed class Invocation
    {
        public readonly string MethodName;
        public readonly float RepeatRate;
        public float Due;

        public Invocation(string methodName, float due, float repeatRate)
        {
            MethodName = methodName;
            Due = due;
            RepeatRate = repeatRate;
        }
    }
}
