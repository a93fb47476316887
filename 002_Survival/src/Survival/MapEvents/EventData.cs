/*
 * Runtime state of one map event; the constructor preallocates three reward slots and two required
 * values, and DublonPrice starts at 0.
 */
using UnityEngine;

namespace Survival.MapEvents
{
    public class EventData
    {
        public string Uid;
        public bool IsStart;
        public long EndTime;
        public int[] Required;
        public string[] Rewards;
        public int DublonPrice = 0;

        public EventData(string uid)
        {
            Uid = uid;
            Rewards = new string[3];
            Required = new int[2];
        }
    }
}
