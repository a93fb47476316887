/*
 * Settings asset of map events by uid, plus two curves that turn a random number into an event
 * time or an item amount. Both random methods share one seed counter, so their results depend on
 * the order of calls.
 */
using System;
using System.Linq;
using Survival.Map.Model;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.MapEvents
{
    [CreateAssetMenu(menuName = "Map/LocationEventsSetting", fileName = "LocationEventsSetting")]
    public class LocationEventsSetting : ScriptableObject
    {
        [SerializeField] 
        private EventSetting[] _events;
        [SerializeField] 
        private AnimationCurve _itemRandomSpawn;
        [SerializeField] 
        private AnimationCurve _timeRandomSpawn;
        private int _seedValue;

        private int _seed
        {
            get => _seedValue;
            // Writing int.MaxValue stores 0, so _seed++ wraps from int.MaxValue - 1 to 0 and never
            // overflows.
            set => _seedValue = value != int.MaxValue ? value : 0;
        }

        public EventSetting Get(string uid)
        {
            // SingleOrDefault throws if two events share a uid.
            return _events.SingleOrDefault(f => f.Uid == uid);
        }

        public int GetRandomEventTime()
        {
            // A fresh System.Random is seeded with the counter, and NextDouble lies in [0, 1). The
            // cast truncates, so a curve value of 3.7 gives 3.
            var rnd = new System.Random(_seed++);
            return (int) _timeRandomSpawn.Evaluate((float)rnd.NextDouble());
        }        
        
        public int GetRandomItemAmount()
        {
            var rnd = new System.Random(_seed++);
            return (int) _itemRandomSpawn.Evaluate((float)rnd.NextDouble());
        }
    }
}
