/*
 * Asset listing island prefabs by IslandTypes, each with a load path, picture name and map icon,
 * plus an item table for trophies. GetIsland is the shared lookup behind DisposeIsland, GetMapIcon
 * and GetPicture. Each of these handles a missing type with its own fallback: doing nothing,
 * returning a null icon, or returning a default picture name.
 */
using System.Linq;
using Things.Models;
using UnityEngine;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Enemy/Islands", fileName = "Islands")]
    public class IslandPrefabs : ScriptableObject
    {
        [SerializeField] 
        private Things.Models.Items _items;
        [SerializeField] 
        private string _resourcePath;
        [SerializeField] 
        private IslandResource[] _resource;

        public IslandResource GetIsland(IslandTypes type)
        {
            // SingleOrDefault throws InvalidOperationException if two entries share a type, and
            // returns null if none does.
            var island = _resource.SingleOrDefault(x => x.Type == type);

            if (island != null)
            {
                return island;
            }
            
            return null;
        }
        
        public void DisposeIsland(IslandTypes type)
        {
            var island = GetIsland(type);
            if (island == null)
                return;
            
            ResourceManager.ResourceLoader.Unload(GetPath(island));
        }

        /// <summary>
        /// An empty IslandPath falls back to the prefab's name: with _resourcePath "Islands" and a
        /// View named "Reef", the result is "Islands/Reef".
        /// </summary>
        public string GetPath(IslandResource island)
        {
            var path = island.IslandPath;
            if (path == string.Empty)
            {
                path = island.View.name;
            }
            return string.Format("{0}/{1}", _resourcePath, path);
        }

        /// <summary>
        /// The output keeps the order and length of trophies; null or empty uids are looked up as
        /// "Nothing".
        /// </summary>
        public Item[] GetItems(System.Collections.Generic.List<string> trophies)
        {
            var trophiesUids = new Item[trophies.Count];
            for (int i = 0; i < trophiesUids.Length; i++)
            {
                var uid = trophies[i];
                if (string.IsNullOrEmpty(uid))
                {
                    uid = "Nothing";
                }
                trophiesUids[i] = _items.Get(uid);
            }
            return trophiesUids;
        }

        public Sprite GetMapIcon(IslandTypes type)
        {
            var islandResource = GetIsland(type);
            if (islandResource != null)
                return islandResource.MapIcon;
            
            return null;
        }

        public string GetPicture(IslandTypes type)
        {
            var islandResource = GetIsland(type);
            // Missing entries and empty Picture strings both yield the fixed default name.
            if (islandResource == null|| string.IsNullOrEmpty(islandResource.Picture))
                return "otmel";

            return islandResource.Picture;
        }

        [System.Serializable]
        public class IslandResource
        {
            public IslandTypes Type;
            public GameObject View;
            public string IslandPath;
            public string Picture;
            public Sprite MapIcon;
        }
    }
}
