/*
 * Stores travel legs between anchors as an undirected graph with a travel time on each edge.
 * GetNextTrips mirrors every leg stored as To→Anchor, so a leg serves both directions.
 * GetNextAnchors builds on that, GetTrace runs a depth-first search over those neighbours to find
 * a route, and GetTime adds up the leg times along it. Test logs the results for anchors numbered
 * from 1 up to the last leg's To.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.GlobalMap.Data
{
    [CreateAssetMenu(menuName = "Islands/AnchorsTrip", fileName = "AnchorsTrip")]
    public class AnchorsTrip : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_anchors")] [SerializeField] private List<AnchorsTripModel> _anchors;

        ///<summary>
        /// возвращает маршрут из якоря .from. в якорь .to.
        /// </summary>
        public List<int> GetTrace(int from, int to, List<int> beHere = null)
        {
            // The visited list is shared by every recursive call, so an anchor reached down one
            // branch is never tried again from another. The result is the first route found, not
            // the shortest. A list the caller passes in is filled by this call.
            var nextAnchors = GetNextAnchors(from);
            if (beHere == null) beHere = new List<int>();
            beHere.Add(from);

            if (nextAnchors.Contains(to))
            {
                var trace = new List<int> {to};
                // Only the top-level call has the start anchor at beHere[0]. Deeper calls return
                // their route without their own anchor, and the caller prepends it. Example with
                // legs 1-2 and 2-3: GetTrace(1,3) recurses into 2, which returns [3]; the caller
                // makes [2,3] and then [1,2,3].
                if (beHere[0] == from) trace.Insert(0, from);
                return trace;
            }

            foreach (var n in nextAnchors)
            {
                if (!beHere.Contains(n))
                {
                    var trace = GetTrace(n, to, beHere);
                    if (trace != null)
                    {
                        trace.Insert(0, n);
                        if (beHere[0] == from) trace.Insert(0, from);
                        return trace;
                    }
                }
            }

            // Null means no route exists through anchors not yet visited.
            return null;
        }

        ///<summary>
        /// возвращает общее время в пути из якоря .from. в якорь .to.
        /// </summary>
        public int GetTime(int from, int to)
        {
            // Needs a route to exist, because a null trace is passed straight on. Example: route
            // [1,2,3] with leg times 5 and 7 gives 12.
            var trace = GetTrace(from, to);
            return GetTime(trace).Sum();
        }

        ///<summary>
        /// возвращает время в пути из .Trace.  
        /// </summary>
        public List<int> GetTime(List<int> trace)
        {
            var result = new List<int>();

            // Each pair of consecutive anchors must be joined by a leg, or Find yields null.
            // GetTrace output meets this. A trace with one anchor gives an empty list, which sums
            // to 0.
            for (int i = 0; i < trace.Count - 1; i++)
            {
                var time = GetNextTrips(trace[i]).Find(t => t.To == trace[i + 1]).Time;
                result.Add(time);
            }

            return result;
        }

        ///<summary>
        /// возвращает все якоря до которых можно дойти из якоря .anchor.
        /// </summary>
        public List<int> GetNextAnchors(int anchor)
        {
            // Can contain the same anchor twice if a leg is stored in both directions.
            var result = new List<int>();
            foreach (var t in GetNextTrips(anchor))
            {
                result.Add(t.To);
            }

            return result;
        }
        ///<summary>
        /// возвращает все якоря до которых можно дойти из всех якорей списка .anchors.
        /// </summary>
        public List<int> GetNextAnchors(List<int> anchors)
        {
            // Union of the neighbours of every listed anchor, each added once in order of first
            // appearance. It can include anchors from the input list itself.
            var result = new List<int>();
            foreach (var a in anchors)
            {
                var next = GetNextAnchors(a);
                foreach (var n in next)
                {
                    if (!result.Contains(n)) result.Add(n);
                }
            }
            return result;
        }
        
        ///<summary>
        /// возвращает все маршруты из якоря .anchor. 
        /// </summary>
        private List<AnchorsTripModel> GetNextTrips(int anchor)
        {
            // Reversed legs are new copies, so the stored data is never changed. Mirrored entries
            // come first, then legs stored with this anchor as Anchor.
            var trips = new List<AnchorsTripModel>();

            foreach (var first in _anchors.FindAll(a => a.To == anchor))
                trips.Add(new AnchorsTripModel() {Anchor = first.To, To = first.Anchor, Time = first.Time});

            trips.AddRange(_anchors.FindAll(a => a.Anchor == anchor));

            return trips;
        }

        /// <summary>
        /// выводит в консоль все маршруты между всеми якорями
        /// </summary>
        public void Test()
        {
            // Assumes anchors are numbered 1..max, with max taken from the last stored leg.
            var max = _anchors.Last().To;
            Debug.LogFormat("Testing AnchorsTrip class. Get MAX = {0}\n", max);

            Debug.LogFormat("\t.GetNextTrips()\n");
            for (int i = 1; i <= max; i++)
            {
                var next = GetNextAnchors(i);
                string temp = string.Empty;
                foreach (var t in next)
                {
                    temp += " " + t;
                }

                Debug.LogFormat("\t\tFrom {0}\tto:{1}\n", i, temp);
            }

            Debug.LogFormat("\t.GetTripTrace()\n");
            for (int i = 1; i <= max; i++)
            {
                // Pairs each anchor with its mirror. With max 5 the pairs are 1→5, 2→4, 4→2 and
                // 5→1; 3→3 is skipped.
                var to = max - i + 1;
                if (i == to) continue;
                var trace = GetTrace(i, to);
                string temp = string.Empty;
                foreach (var t in trace)
                {
                    temp += "." + t;
                }

                Debug.LogFormat("\t\tFrom {0}\tto:{1}\ttrace:{2}\n", i, to, temp);
            }

            Debug.LogFormat("\t.GetTripTime()\n");
            for (int i = 1; i <= max; i++)
            {
                var to = max - i + 1;
                if (i == to) continue;
                Debug.LogFormat("\t\tFrom {0}\tto:{1}\ttime:{2}\n", i, to, GetTime(i, to));
            }
        }
        
        public override void Clear()
        {
            _anchors.Clear();
        }
    }
    
    /// <summary>
    /// One leg between two anchors with its travel time. Lookups treat both directions alike,
    /// because GetNextTrips mirrors each leg.
    /// </summary>
    [System.Serializable]
    public class AnchorsTripModel
    {
        [HideInInspector]
        public string Header;
        public int Anchor;
        public int To;
        public int Time;
    }
}
