/*
 * Holds a drop-prefab asset: resource prefabs plus four lists of chest file names under one
 * folder. GetResources turns the prefabs into their PickableComponent instances. The four chest
 * getters and DisposeAll all pass each name through GetPath, so a chest is unloaded by the same
 * "folder/name" string it is listed under. DropsModel is a separate serializable row of
 * per-archipelago ranges and a main chest count.
 */
using UnityEngine;
using Survival.Components;
using Survival.Helpers;

namespace Survival.Islands.Data.Drop
{
    [CreateAssetMenu(menuName = "Islands/DropPrefabs",fileName = "DropPrefabs")]
    public class DropPrefabs : ScriptableObject
    {
        [SerializeField] 
        private string _folder;
        [SerializeField] 
        private GameObject[] _resources;
        [SerializeField]
        private string[] _open;
        [SerializeField]
        private string[] _closed;
        [SerializeField]
        private string[] _closed2;
        [SerializeField]
        private string[] _main;
        
        /// <summary>
        /// Keeps the order of _resources but skips, with an error log, any prefab without a
        /// PickableComponent. j counts the hits and the array is shrunk to j, so five prefabs with
        /// one lacking the component give an array of four.
        /// </summary>
        public PickableComponent[] GetResources()
        {
            var count = _resources.Length;
            var resources = new PickableComponent[count];
            int j = 0;
            foreach(var r in _resources)
            {
                var resource = r.GetComponent<PickableComponent>();
                if (resource == null)
                {
                    Debug.LogError("[DropPrefabs] can't get PickableComponent in resource " + r.name);
                    continue;
                }
                resources[j] = resource;
                j++;
            }
            if (j < count)
            {
                System.Array.Resize(ref resources, j);
            }

            return resources;
        }

        public string[] GetOpenChests()
        {
            return GetPaths(_open);
        }

        public string[] GetClosedChests()
        {
            return GetPaths(_closed);
        }

        public string[] GetClosed2Chests()
        {
            return GetPaths(_closed2);
        }

        public string[] GetMainChests()
        {
            return GetPaths(_main);
        }

        /// <summary>
        /// Returns a new array on each call, so callers can change it without touching the
        /// serialized names.
        /// </summary>
        private string[] GetPaths(string[] containers)
        {
            int length = containers.Length;
            var path = new string[length];
            for (int i = 0; i < length; i++)
            {
                path[i] = GetPath(containers[i]);
            }
            return path;
        }

        public void DisposeAll()
        {
            Dispose(_closed);
            Dispose(_closed2);
            Dispose(_open);
            Dispose(_main);
        }

        private void Dispose(string[] array)
        {
            foreach (var file in array)
            {
                ResourceManager.ResourceLoader.Unload(GetPath(file));
            }
        }

        /// <summary>
        /// With _folder "Chests" and file "big", the result is "Chests/big".
        /// </summary>
        private string GetPath(string file)
        {
            return string.Format("{0}/{1}", _folder, file);
        }
        
    }
    
    [System.Serializable]
    public class DropsModel
    {
        public int Archipelago;
        public Range Drop;
        public Range Chest;
        public Range ClosedChest;
        public Range Closed2Chest;
        public int MainChest;
    }
}
