/*
 * ScriptableObject asset listing every island with its index, region, anchor, starting open flag,
 * opening quest and type. It answers lookups between the three levels: islands point to an anchor
 * and a region, and anchors and regions are found through the islands that name them.
 */
using System.Collections.Generic;
using Survival.Islands.Data;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.GlobalMap.Data
{
    [CreateAssetMenu(menuName = "Islands/IslandsSystem", fileName = "IslandsSystem")]
    public class IslandsSystem : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_islands")] [SerializeField] private List<ModelIsland> _islands;

        public List<ModelIsland> Islands => _islands;

        /// <summary>
        /// An unknown index logs an error and returns the first island, so the list must not be
        /// empty.
        /// </summary>
        public ModelIsland GetModelIsland(Index island)
        {
            var index = _islands.Find(i => i.Island == island);
            if (index == null)
            {
                Debug.LogErrorFormat("[{0}] can't find model with index == {1}\nReturn first island.", GetType(), island);
                return _islands[0];
            }
            
            return index;
        }

        /// <summary>
        /// Exact string match on the opening quest; an empty result means no island opens with that
        /// quest.
        /// </summary>
        public List<ModelIsland> GetModelsIsland(string quest)
        {
            return _islands.FindAll(i => i.QuestForOpen == quest);
        }

        public int GetMaxIslands()
        {
            return _islands.Count;
        }
        
        /// <summary>
        /// Returns 0 for an unknown island, with no log.
        /// </summary>
        public int GetAnchor(Index island)
        {
            var index = _islands.Find(i => i.Island == island);
            if (index == null) return 0;
            return index.Anchor;
        }

        /// <summary>
        /// Distinct anchors in order of first appearance. Example: region 2 islands with anchors 4,
        /// 4 and 7 give [4,7].
        /// </summary>
        public List<int> GetAnchorsFromRegion(int region)
        {
            var target = _islands.FindAll(i => i.Region == region);
            var result = new List<int>();

            foreach (var t in target)
            {
                var temp = t.Anchor;
                if (!result.Contains(temp)) result.Add(temp);
            }

            return result;
        }

        /// <summary>
        /// The first island with this anchor decides the region. An unknown anchor logs an error
        /// and returns 0.
        /// </summary>
        public int GetRegion(int anchor)
        {
            var index = _islands.Find(i => i.Anchor == anchor);
            if (index == null)
            {
                Debug.LogErrorFormat("[{0}] can't find island with anchor = {1}", GetType(), anchor);
                return 0;
            }
            
            return index.Region;
        }

        /// <summary>
        /// Builds new PlaceIndex entries carrying each island's Open flag and zero visits, in the
        /// form AvailablePlaces.AddIslands accepts. An unknown anchor logs an error and returns an
        /// empty list.
        /// </summary>
        public List<PlaceIndex> GetIslandsFromAnchor(int anchor)
        {
            var result = new List<PlaceIndex>();
            var islands = _islands.FindAll(i => i.Anchor == anchor);

            if (islands.Count == 0)
            {
                Debug.LogErrorFormat("[{0}] can't find island with anchor = {1}", GetType(), anchor);
                return result;
            }

            foreach (var t in islands)
            {
                var temp = new PlaceIndex(t.Island, t.Open);
                result.Add(temp);
            }

            return result;
        }

        public override void Clear()
        {
            _islands.Clear();
        }
    }

    [System.Serializable]
    public class ModelIsland
    {
        [HideInInspector]
        public string Header;
        public Index Island;
        public int Region;
        public int Anchor;
        public bool Open;
        public string QuestForOpen;
        public IslandTypes Type;
    }
}
