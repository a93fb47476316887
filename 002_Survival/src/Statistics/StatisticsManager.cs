/*
 * Both signals go through one path: StatisticsInc adds 1 via OnAdd, so Total and Count both grow
 * by one. Entries are read lazily from the data service on first use and then cached, and each
 * change is written back at once. The signals are heard only between Initialize and Dispose.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Statistics.Signals;
using Zenject;

namespace Statistics
{
    /// <summary>
    /// Keeps the player's statistics entries (saved under "statistics.&lt;key&gt;") from StatisticsInc and
    /// StatisticsAdd, and relays each change as StatisticsHappened(key, total).
    /// </summary>
    public class StatisticsManager : IInitializable, IDisposable
    {
        private const string Prefix = "statistics.";

        private readonly IDataService _dataService;
        private readonly StatisticsInc _inc;
        private readonly StatisticsAdd _add;
        private readonly StatisticsHappened _happened;
        private readonly Dictionary<string, StatisticsEntry> _entries = new Dictionary<string, StatisticsEntry>();

        public StatisticsManager(IDataService dataService, StatisticsInc inc, StatisticsAdd add, StatisticsHappened happened)
        {
            _dataService = dataService;
            _inc = inc;
            _add = add;
            _happened = happened;
        }

        public void Initialize()
        {
            _inc.Listen(OnInc);
            _add.Listen(OnAdd);
        }

        public void Dispose()
        {
            _inc.Unlisten(OnInc);
            _add.Unlisten(OnAdd);
        }

        /// <summary>
        /// The entry of the key; an empty one (Total and Count 0) when nothing was counted yet.
        /// </summary>
        public StatisticsEntry GetLocalEntry(string key)
        {
            return Find(key) ?? new StatisticsEntry();
        }

        private StatisticsEntry Find(string key)
        {
            if (_entries.TryGetValue(key, out var entry))
            {
                return entry;
            }

            // Checking first lets an unsaved key give null, so GetLocalEntry hands back a fresh
            // empty entry that is not cached.
            if (!_dataService.Has(Prefix + key))
            {
                return null;
            }

            entry = _dataService.GetObject<StatisticsEntry>(Prefix + key);
            _entries[key] = entry;
            return entry;
        }

        private void OnInc(string key)
        {
            OnAdd(key, 1f);
        }

        private void OnAdd(string key, float value)
        {
            // Example: an entry saved as Total 2.5 and Count 1, given 1.7, becomes Total 4.2 and
            // Count 2, and fires 4 because the cast truncates.
            var entry = Find(key) ?? new StatisticsEntry();
            entry.Total += value;
            entry.Count++;
            _entries[key] = entry;
            // Stored before firing, so a listener reading the entry sees the new value.
            _dataService.SetObject(Prefix + key, entry);
            _happened.Fire(key, (int) entry.Total);
        }
    }
}
