/*
 * Loads and unloads resource prefabs through ResourceLoader. Each path is the configured folder
 * plus the ResType name, so with folder "Res" the Iron prefab is "Res/Iron".
 */
using System;
using ResourceManager;
using UnityEngine;

namespace Survival.Islands.ResOnIsland.Model
{
    [CreateAssetMenu(menuName="Islands/ResOnIslandPrefabs", fileName = "ResOnIslandPrefabs")]
    public class ResOnIslandPrefabs : ScriptableObject
    {
        [Serializable]
        private class ResOnIslandPrefab
        {
            public ResType Type;
            public GameObject Res;
        }
        
        [SerializeField]
        string _folder;

        public GameObject GetPrefab(ResType type)
        {
            return ResourceLoader.Get<GameObject>(GetPath(type));
        }

        public void Dispose(string res)
        {
            ResourceLoader.Unload(GetPath(res));
        }
        
        /// <summary>
        /// Unloads the path for every ResType name, whether or not that prefab was ever loaded.
        /// </summary>
        public void DisposeAll()
        {
            var names = Enum.GetNames(typeof(ResType));
            foreach (var name in names)
            {
                Dispose(name);
            }
        }
        
        /// <summary>
        /// Dispose takes a plain name so callers can pass an object's name. The result matches a
        /// loaded path only when that name equals the ResType name used by GetPrefab.
        /// </summary>
        string GetPath(string file)
        {
            return $"{_folder}/{file}";
        }
        
        string GetPath(ResType res)
        {
            var name = res.ToString();

            return GetPath(name);
        }
    }
}
