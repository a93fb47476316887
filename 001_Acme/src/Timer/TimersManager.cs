/*
 * Keeps start times for the timers of the Timers asset and reports how long each has left against
 * a server clock. Server time is kept as a base value plus the realtimeSinceStartup seconds
 * elapsed since that value was taken. It starts from the device's UTC clock and is replaced once
 * the time server answers. Construction loads progress entries from IDataService, and each
 * ActiveTimer saves them. CheckFinish stores success and error callbacks, which later server
 * queries also use.
 */
using Acme.Cloud.DataService.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Acme.Timer
{
    public class TimersManager
    {
        const string TimersProgressEntry = "Timers.Progress";

        string ServerUrl = "timeserver.example/t/info.txt";

        /// <summary>
        /// CurrentTime = ServerTime + realtimeSinceStartup - LocalTime, where LocalTime is the
        /// realtime second at which ServerTime was taken.
        /// </summary>
        long CurrentTime;
        long ServerTime;
        long LocalTime;
        /// <summary>
        /// While false, ActiveTimer stores device time and each CheckFinish queries the server
        /// again.
        /// </summary>
        bool isServerTime = false;

        double TimeGame;

        private readonly Timers _timers;
        private readonly IDataService _service;

        Action completeCheck;
        Action errorCheck;

        List<TimerEntry> _entries = new List<TimerEntry>();

        public TimersManager(Timers timers, IDataService service)
        {
            _timers = timers;
            _service = service;

            // Seconds since the Unix epoch from the device clock, used until the server answers.
            ServerTime = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
            LocalTime = (long)Time.realtimeSinceStartup;

            Load();
            // The callbacks are still null here, which the null checks in UpdateServerTime allow
            // for.
            UpdateServerTime();
        }

        void UpdateServerTime()
        {
            Debug.Log("+++");
            WWW www = new WWW(ServerUrl);
            // The loop spins until the request finishes, so the caller waits for the answer or the
            // error before continuing.
            do
            {
            }
            while (!www.isDone);

            if (string.IsNullOrEmpty(www.error))
            {
                try
                {
                    ServerTime = Convert.ToInt64(www.text);
                    // Set only once the answer parses, so a body that is no number leaves the
                    // device clock marked as such and a later check asks the server again.
                    isServerTime = true;
                    Debug.Log(ServerTime);
                    // LocalTime is re-taken with the new server value so elapsed realtime counts
                    // from this answer.
                    LocalTime = (long)Time.realtimeSinceStartup;
                    if (completeCheck != null) completeCheck();
                }
                catch (FormatException e)
                {
                    Debug.LogError("Нет времени с сервера " + e.Message);
                    if (errorCheck != null)
                        errorCheck();
                }
                
            }
            else
            {
                if (errorCheck != null)
                    errorCheck();
            }
        }

        public void ActiveTimer(string uid, long startDelay = 0)
        {
            var timer = _entries.SingleOrDefault(x => x.Uid == uid);
            // Device UTC seconds are written first and are the value kept when no server time is
            // known; startDelay applies only with server time.
            timer.LastTime = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
            // Example: ServerTime 1000, taken at realtime 20, with realtime now 50, gives
            // CurrentTime 1030; a startDelay of 30 then starts the timer at 1000.
            CurrentTime = ServerTime + (long)Time.realtimeSinceStartup - LocalTime;

            if (isServerTime)
                timer.LastServerTime = timer.LastTime = CurrentTime - startDelay;
            Save();
        }

        public long GetTimePassed(string uid)
        {
            // Duration minus time left is the time elapsed: a 3600-second timer with 3570 left
            // gives 30.
            return _timers.Get(uid).GetTime() - GetTime(uid);
        }

        public void CheckFinish(Action compleAction, Action notEnternetAction)
        {
            Debug.Log("+");
            completeCheck = compleAction;
            errorCheck = notEnternetAction;

            if (isServerTime)
            {
                Debug.Log("++");
                // With server time already known, the success callback runs at once; otherwise
                // UpdateServerTime calls one of the two stored callbacks.
                completeCheck();
                return;
            }

            UpdateServerTime();
        }

        public bool IsFinish(string uid)
        {
            return GetTime(uid) <= 0;
        }

        public long GetTime(string uid)
        {
            var entry = _entries.SingleOrDefault(x => x.Uid == uid);
            var timer = _timers.Get(uid);

            CurrentTime = ServerTime + (long)Time.realtimeSinceStartup - LocalTime;
            // Example: LastTime 1000, a one-hour timer and CurrentTime 1030 give 1000 + 3600 -
            // 1030 = 3570 seconds left; IsFinish is true once this reaches zero or below.
            return entry.LastTime + timer.GetTime() - CurrentTime;
        }

        void Load()
        {
            // Saved entries come first; timers of the asset that have none, e.g. added to the asset
            // after progress was saved, get a fresh one.
            if (_service.Has(TimersProgressEntry))
            {
                // Saved entries are kept even when their uid is no longer in the asset.
                var timerEntries = _service.GetObject<TimerJson>(TimersProgressEntry).Timers;
                foreach (var x in timerEntries)
                {
                    _entries.Add(new TimerEntry(x));
                }
            }

            foreach (var timer in _timers.GetAll())
            {
                // A uid already present keeps its entry.
                if (Has(timer.Uid))
                    continue;

                var entry = new TimerEntry(timer);
                _entries.Add(entry);
            }
        }

        bool Has(string uid)
        {
            return _entries.Any(f => f.Uid == uid);
        }

        void Save()
        {
            // With no entries, the stored key is deleted instead of writing an empty list.
            if (_entries.Count > 0)
            {
                _service.SetObject(TimersProgressEntry, new TimerJson(_entries));
                _service.Save();
            }
            else
            {
                _service.Delete(TimersProgressEntry);

            }
        }
    }
}
