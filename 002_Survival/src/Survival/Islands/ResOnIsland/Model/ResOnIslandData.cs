/*
 * A downloadable asset that maps island indexes to their resource lists and to the item names
 * shown in each island's map window. When an island has no entry, it logs an error and falls back
 * to a default.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.ResOnIsland.Model
{
    [CreateAssetMenu(menuName="Islands/ResOnIsland", fileName = "ResOnIsland")]
    public class ResOnIslandData : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_res")] [SerializeField] List<ResOnIslandModel> _res;
        /// <summary>
        /// Returns the stored list itself, so callers share it. An unknown index logs an error and
        /// yields a fresh empty list.
        /// </summary>
        public List<Res> GetResForIsland(string islandIndex)
        {
            var rest = _res.Find(x => x.IslandIndex == islandIndex);
            if ( rest == null)
            {
                Debug.LogError("Не найдены ресурсы для острова " + islandIndex );
                return new List<Res>();
            }
            return rest.Resources;
        }
        
        /// <summary>
        /// Whether some island's window on the map shows the item among its resources.
        /// </summary>
        public bool IsShownInWindow(string item)
        {
            return _res.Any(island => island.ShowItems != null && island.ShowItems.Contains(item));
        }

        public List<string> GetShowInWindowResForIsland(string islandIndex)
        {
            var rest = _res.Find(x => x.IslandIndex == islandIndex);
            // A missing entry, a null list and an empty list are all handled alike: each logs an
            // error and is replaced by a fixed four-item default list.
            if ( rest == null || rest.ShowItems == null || rest.ShowItems.Count == 0 )
            {
                Debug.LogError("Не найдены ресурсы для острова " + islandIndex );
                var defaultRes = new List<string>();
                defaultRes.Add("Fern");
                defaultRes.Add("Reed");
                defaultRes.Add("Copper");
                defaultRes.Add("Sulfur");
                return defaultRes;
            }

            return rest.ShowItems;
        }
    }
}
