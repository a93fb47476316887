/*
 * Wraps timer entries in an object with a Timers array, a form JsonUtility can serialize, for
 * saving through IDataService.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Acme.Timer
{
    [Serializable]
    public class TimerJson
    {
        public JsonTimerEntry[] Timers;

        public TimerJson(List<TimerEntry> entries)
        {
            Timers = entries.Select(entry => new JsonTimerEntry(entry)).ToArray();
        }
    }
}
