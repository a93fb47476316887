using System;
using System.Collections.Generic;
using Survival.Signals;
using Survival.Windows;

namespace Survival.Controllers
{
    /// <summary>
    /// Counts the crafting processes running at once across stations; each ends after its
    /// duration in seconds, and no more than Limit may run together.
    /// </summary>
    public class ProcessesManager
    {
        /// <summary>How many processes may run at the same time.</summary>
        public const int Limit = 3;

        private readonly EventMessage _eventMessage;
        private readonly List<long> _ends = new List<long>();

        public ProcessesManager(EventMessage eventMessage)
        {
            _eventMessage = eventMessage;
        }

        /// <summary>How many processes run now.</summary>
        public int Count
        {
            get
            {
                RemoveFinished();
                return _ends.Count;
            }
        }

        public bool IsLimit()
        {
            RemoveFinished();
            return _ends.Count >= Limit;
        }

        /// <summary>Tells the player that every process slot is busy.</summary>
        public void ShowNeedMore()
        {
            _eventMessage.Fire("Processes.NeedMore", EventMessageType.Alert);
        }

        public void StartProcess(long seconds)
        {
            RemoveFinished();
            _ends.Add(Now() + seconds);
        }

        /// <summary>
        /// Ends early the process whose remaining time is closest to the given seconds.
        /// </summary>
        public void RemoveProcessByTime(long seconds)
        {
            RemoveFinished();
            if (_ends.Count == 0)
            {
                return;
            }

            var now = Now();
            var best = 0;
            for (var i = 1; i < _ends.Count; i++)
            {
                if (Math.Abs(_ends[i] - now - seconds) < Math.Abs(_ends[best] - now - seconds))
                {
                    best = i;
                }
            }

            _ends.RemoveAt(best);
        }

        private void RemoveFinished()
        {
            var now = Now();
            _ends.RemoveAll(end => end <= now);
        }

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
