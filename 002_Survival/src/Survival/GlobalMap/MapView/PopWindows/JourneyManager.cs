using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Survival.GlobalMap.Data;

namespace Inventory
{
    /// <summary>
    /// The running anchor trip: a trace of anchors sailed leg by leg, each leg with its time in
    /// seconds. The trip runs on real time and is saved, so it goes on across restarts.
    /// </summary>
    public class JourneyManager
    {
        private const string SAVE_KEY = "Map.Journey";

        [Serializable]
        private class Journey
        {
            public List<int> Trace = new List<int>();
            public List<int> Times = new List<int>();
            /// <summary>UTC seconds since 1970 when the trip began.</summary>
            public double StartTime;
        }

        private readonly IDataService _dataService;
        private readonly Journey _journey;
        private readonly double _utcAtStartup;

        public JourneyManager(IDataService dataService)
        {
            _dataService = dataService;
            _utcAtStartup = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds - UnityEngine.Time.realtimeSinceStartup;
            _journey = _dataService.Has(SAVE_KEY) ? _dataService.GetObject<Journey>(SAVE_KEY) : new Journey();
        }

        /// <summary>True from Start until Finish, also once the time is up.</summary>
        public bool IsTraveling => _journey.Trace.Count > 1;

        public bool IsArrived => IsTraveling && Elapsed >= TotalTime;

        public int Destination => _journey.Trace.Count > 0 ? _journey.Trace[_journey.Trace.Count - 1] : 0;

        /// <summary>
        /// UTC seconds read once, advanced by the real time since, as TimersManager keeps its
        /// clock.
        /// </summary>
        private double Now => _utcAtStartup + UnityEngine.Time.realtimeSinceStartup;

        private double Elapsed => Now - _journey.StartTime;

        private int TotalTime => _journey.Times.Sum();

        /// <summary>
        /// Sets off along trace (anchors from the current one to the destination); times holds one
        /// entry per leg.
        /// </summary>
        public void Start(List<int> trace, List<int> times)
        {
            _journey.Trace = new List<int>(trace);
            _journey.Times = new List<int>(times);
            _journey.StartTime = Now;
            Save();
        }

        /// <summary>Ends the trip record once the player has arrived.</summary>
        public void Finish()
        {
            _journey.Trace.Clear();
            _journey.Times.Clear();
            _journey.StartTime = 0;
            Save();
        }

        /// <summary>Whole seconds left, rounded up; 0 when no trip runs.</summary>
        public int GetTripRemainingTime()
        {
            if (!IsTraveling)
            {
                return 0;
            }

            return Math.Max(0, (int) Math.Ceiling(TotalTime - Elapsed));
        }

        /// <summary>Makes the trip arrive at once.</summary>
        public void BoostTrip()
        {
            if (!IsTraveling)
            {
                return;
            }

            _journey.StartTime = Now - TotalTime;
            Save();
        }

        /// <summary>
        /// The leg sailed now, with the share of it done; once arrived, the destination with
        /// Start == End and Progress 1.
        /// </summary>
        public TripModel GetCurrentLeg()
        {
            var elapsed = Elapsed;
            var passed = 0;
            for (int i = 0; i < _journey.Times.Count && i + 1 < _journey.Trace.Count; i++)
            {
                var time = _journey.Times[i];
                if (elapsed < passed + time)
                {
                    var progress = (float) ((elapsed - passed) / time);
                    return new TripModel(_journey.Trace[i], _journey.Trace[i + 1], Math.Max(0f, progress));
                }

                passed += time;
            }

            return new TripModel(Destination, Destination, 1f);
        }

        private void Save()
        {
            _dataService.SetObject(SAVE_KEY, _journey);
            _dataService.Save();
        }
    }
}
