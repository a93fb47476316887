/*
 * PlaceBase holds an open flag and a visit counter. PlaceIndex and PlaceInt add a serialized uid,
 * an island Index or an int, so AvailablePlaces can key its lists. Place<T> takes any uid type but
 * is not marked serializable. All default to open with zero visits.
 */
using System;
using Survival.GlobalMap.Data.Interfaces;
using UnityEngine;

namespace Survival.GlobalMap.Data
{
    public class Place<T> : PlaceBase
    {
        private T _uid;

        public Place(T uid, bool open = true, int count = 0): base(open, count)
        {
            _uid = uid;
        }
        
        public T Uid => _uid;
    }
    
    [System.Serializable]
    public class PlaceIndex : PlaceBase
    {
        [SerializeField] private Survival.Islands.Data.Index _uid;

        public PlaceIndex(Survival.Islands.Data.Index uid, bool open = true, int count = 0): base(open, count)
        {
            _uid = uid;
        }


        public Survival.Islands.Data.Index Uid => _uid;

        
    }
    
    [System.Serializable]
    public class PlaceInt : PlaceBase
    {
        [SerializeField] private int _uid;

        public PlaceInt(int uid, bool open = true, int count = 0): base(open, count)
        {
            _uid = uid;
        }

        public int Uid => _uid;

        
    }

    [System.Serializable]
    public class PlaceBase : IPlace, IVisit
    {
        [SerializeField] protected bool _open;
        [SerializeField] protected int _visitCount;

        public PlaceBase(bool open = true, int count = 0)
        {
            _open = open;
            _visitCount = count;
        }

        public bool Open => _open;
        public int VisitCount => _visitCount;

        /// <summary>
        /// Counts a visit only while open. Example: open with 2 visits becomes 3 and returns true;
        /// a closed place returns false and stays unchanged.
        /// </summary>
        public bool Visit()
        {
            if (_open) _visitCount += 1;

            return _open;
        }

        /// <summary>
        /// One-way: no member here closes a place again.
        /// </summary>
        public void Unlock()
        {
            _open = true;
        }
    }
}
