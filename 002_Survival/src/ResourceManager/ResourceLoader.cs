using System.Collections.Generic;
using UnityEngine;

namespace ResourceManager
{
    /// <summary>
    /// Loads assets from Resources by path and keeps each loaded one until it is unloaded.
    /// </summary>
    public static class ResourceLoader
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        /// <summary>
        /// The asset at path, loaded on first request; null (with an error logged) when there is none.
        /// </summary>
        public static T Get<T>(string path) where T : Object
        {
            if (_loaded.TryGetValue(path, out var cached) && cached != null && cached is T asset)
            {
                return asset;
            }

            var loaded = Resources.Load<T>(path);
            if (loaded == null)
            {
                Debug.LogErrorFormat("[ResourceLoader] can't load {0} at '{1}'", typeof(T).Name, path);
                return null;
            }

            _loaded[path] = loaded;
            return loaded;
        }

        /// <summary>
        /// Forgets the asset at path; the next Get loads it again.
        /// </summary>
        public static void Unload(string path)
        {
            _loaded.Remove(path);
        }
    }
}
