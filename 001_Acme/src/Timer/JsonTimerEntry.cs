/*
 * Serializable struct copy of a TimerEntry's uid and two saved times, used as the element of
 * TimerJson.
 */
using System;

namespace Acme.Timer
{
    [Serializable]
    public struct JsonTimerEntry
    {
        public string Uid;
        public long LastTime;
        public long LastServerTime;

        public JsonTimerEntry(TimerEntry entry)
        {
            Uid = entry.Uid;
            LastTime = entry.LastTime;
            LastServerTime = entry.LastServerTime;
        }
    }
}
