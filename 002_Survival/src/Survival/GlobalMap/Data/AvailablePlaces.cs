/*
 * Serializable record of which islands, anchors and regions the player has and whether each is
 * open, with a visit counter per place. Each list is keyed by uid. Add methods keep the first
 * entry for a uid and drop later ones. Visits count only on open places. Most lookups use Find, so
 * an unknown uid yields null.
 */
using System.Collections.Generic;
using Survival.GlobalMap.Data.Interfaces;
using Survival.Islands.Data;
using UnityEngine;

namespace Survival.GlobalMap.Data
{
    [System.Serializable]
    public class AvailablePlaces
    {
        [SerializeField] private List<PlaceIndex> _islands;
        [SerializeField] private List<PlaceInt> _anchors;
        [SerializeField] private List<PlaceInt> _regions;

//опции
        public AvailablePlaces(List<PlaceIndex> islands)
        {
            _anchors = new List<PlaceInt>();
            _regions = new List<PlaceInt>();
            _islands = islands;
        }

        /// <summary>
        /// The island must be present; an unknown index gives a null place and the Open read
        /// throws.
        /// </summary>
        public bool IslandIsOpen(Index island)
        {
            var place = _islands.Find(i => i.Uid == island);
            return place.Open;
        }

        public bool VisitIsland(Index island)
        {
            var place = _islands.Find(i => i.Uid == island);
            return Visit(place);
        }

        /// <summary>
        /// The non-short-circuit &amp; visits both places even if the first is closed. Example:
        /// anchor open and region closed gives anchor count +1, region unchanged, and result false.
        /// Both uids must exist.
        /// </summary>
        public bool VisitAnchor(int anchorUid, int regionsUid)
        {
            var anchor = _anchors.Find(a => a.Uid == anchorUid);
            var region = _regions.Find(a => a.Uid == regionsUid);

            return Visit(anchor) & Visit(region);
        }

        private static bool Visit(IVisit place)
        {
            return place.Visit();
        }

//добавлие
        public void AddIsland(PlaceIndex island)
        {
            if (!_islands.Exists(x => x.Uid == island.Uid))
            {
                _islands.Add(island);
            }
        }

        public void AddIslands(List<PlaceIndex> islands)
        {
            foreach (var i in islands)
            {
                AddIsland(i);
            }
        }

        public void AddAnchor(PlaceInt anchor)
        {
            if (!_anchors.Exists(x => x.Uid == anchor.Uid))
            {
                _anchors.Add(anchor);
            }
        }

        public void AddRegion(PlaceInt region)
        {
            if (!_regions.Exists(x => x.Uid == region.Uid))
            {
                _regions.Add(region);
            }
        }

//возвращение места
        public PlaceIndex GetIsland(Index island)
        {
            return _islands.Find(i => i.Uid == island);
        }

        /// <summary>
        /// Returns null for a uid not in the list, so callers must check.
        /// </summary>
        public PlaceInt GetRegion(int region)
        {
            if (!_regions.Exists(a => a.Uid == region)) return null;

            return _regions.Find(a => a.Uid == region);
        }

        public List<int> GetOpenRegions()
        {
            return GetIndexFromList(_regions.FindAll(r => r.Open));
        }

        public PlaceInt GetAnchor(int anchor)
        {
            if (!_anchors.Exists(a => a.Uid == anchor)) return null;

            return _anchors.Find(a => a.Uid == anchor);
        }

        public List<int> GetAvailableAnchors()
        {
            return GetIndexFromList(_anchors.FindAll(a => a.Open));
        }

        /// <summary>
        /// Anchors that are open and have been visited at least once.
        /// </summary>
        public List<int> GetVisitedAnchors()
        {
            return GetIndexFromList(_anchors.FindAll(a => a.Open).FindAll(a => a.VisitCount > 0));
        }

        /// <summary>
        /// Collects uids in list order.
        /// </summary>
        private static List<int> GetIndexFromList(List<PlaceInt> list)
        {
            var result = new List<int>();
            foreach (var a in list)
            {
                result.Add(a.Uid);
            }

            return result;
        }

        private static List<Index> GetIndexFromList(List<PlaceIndex> list)
        {
            var result = new List<Index>();
            foreach (var a in list)
            {
                result.Add(a.Uid);
            }

            return result;
        }

//Проверошные
        public void SetIslandOpen(Index island)
        {
            var place = _islands.Find(i => i.Uid == island);
            if (place == null)
            {
                place = new PlaceIndex(island);
                AddIsland(place);
                return;
            }

            place.Unlock();
        }

        /// <summary>
        /// Unlike islands, an unknown region is ignored rather than added.
        /// </summary>
        public void SetRegionOpen(int region)
        {
            var place = _regions.Find(r => r.Uid == region);
            if (place == null) return;

            place.Unlock();
        }


//geting info
        public override string ToString()
        {
            return "\n\tIslands: " + ToString(_islands) + "\n\tAnchors: " + ToString(_anchors) + "\n\tRegions: " +
                   ToString(_regions);
        }

        private static string ToString(List<PlaceInt> list)
        {
            if (list == null) return "null list";
            string temp = string.Empty;
            foreach (var p in list)
            {
                temp += $"{p.Uid}.{p.Open}.{p.VisitCount}; ";
            }

            return temp;
        }

        private static string ToString(List<PlaceIndex> list)
        {
            if (list == null) return "null list";
            string temp = string.Empty;
            foreach (var p in list)
            {
                temp += $"{p.Uid}.{p.Open}.{p.VisitCount}; ";
            }

            return temp;
        }
    }
}
