/*
 * Named timer whose duration GetTime converts to total seconds; for example, 1 day 2 hours gives
 * 93600.
 */
using System;

namespace Acme.Timer
{
    [Serializable]
    public class Timer
    {
        public string Uid;
        public TimeDHMS Time;

        public long GetTime()
        {
            var timeSpan = new TimeSpan(Time.Days, Time.Hours, Time.Minutes, Time.Seconds);
            return (long)timeSpan.TotalSeconds;
        }
    }
}
