/*
 * Tracks when the next reward becomes available, stored in IDataService as a server-time
 * timestamp. It takes time from an ITimestamp source. When that source is not valid, it estimates
 * server time from the device clock minus a stored offset between device and server seconds.
 * Initialize subscribes to OnTimeFetched and starts a fetch. Each successful fetch refreshes the
 * offset, each failed one schedules another fetch after DelayToRefreshTimestampIfFail seconds, and
 * Dispose removes the subscription.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Interfaces;
using Acme.Timestamps;
using Acme.Utils;
using Zenject;

namespace Acme.Rewards.Controllers
{
    public class RewardStopwatch : IInitializable, IDisposable
    {
        private const string TimestampForReward = "acme.Rewards.Timestamp";
        private const string TimestampOffset = "acme.Rewards.TimestampOffset";
        private readonly IDataService _dataService;
        private readonly ITimestamp _datetime;
        private readonly Timestamps.Signals.OnTimeFetched _onTimeFetched;
        private readonly Settings _settings;

        [Inject]
        public RewardStopwatch(IDataService dataService, ITimestamp datetime, Timestamps.Signals.OnTimeFetched onTimeFetched, Settings settings)
        {
            _dataService = dataService;
            _datetime = datetime;
            _onTimeFetched = onTimeFetched;
            _settings = settings;
        }

        private static long LocalTime { get { return TimeUtil.GetUtcSeconds(); } }

        public bool IsDone
        {
            // Delay turns any estimate under 5 seconds into -1 when the source is not valid, so
            // IsDone can only become true from valid server time.
            get { return Delay == 0; }
        }

        public void Initialize()
        {
            _onTimeFetched.Listen(OnTimeFetched);
            _datetime.Refresh();
        }

        public void Dispose()
        {
            _onTimeFetched.Unlisten(OnTimeFetched);
        }

        public long Delay
        {
            get
            {
                if(_datetime.IsValid)
                    return Max(0L, RewardTimestamp() - _datetime.Timestamp);

                // LocalTime minus the stored offset approximates current server time. Example:
                // reward due at 10000, offset 200 and device time 10150 give 10000 - (10150 - 200)
                // = 50 seconds left.
                var timestampWithOffset = RewardTimestamp() - (LocalTime - _dataService.GetLong(TimestampOffset, 0L));
                var delay = Max(0L, timestampWithOffset);

                // This is for first reward. Clock isnt stable when game is started.
                return delay < 5L ? -1L : delay;
            }
        }

        private long RewardTimestamp()
        {
            if (_dataService.Has(TimestampForReward))
                return _dataService.GetLong(TimestampForReward);

            // First run. Reset stores a due time FirstRewardDelay after server time only when that
            // time is valid, and it always starts another fetch, so each call lands here until
            // something is stored.
            Reset(_settings.FirstRewardDelay);

            if (_datetime.Timestamp == -1)
                return LocalTime + _settings.FirstRewardDelay;

            // try to get reward as soon as posible
            return _datetime.Timestamp + _settings.FirstRewardDelay;
        }

        public void Reset(long delay = -1)
        {
            if(_datetime.IsValid)
            {
                // -1 selects the regular RewardDelay. Example: server time 1000 and RewardDelay
                // 86400 store a due time of 87400.
                if (delay == -1) delay = _settings.RewardDelay;

                _dataService.SetLong(TimestampForReward, _datetime.Timestamp + delay);
                _dataService.SetLong(TimestampOffset, LocalTime - _datetime.Timestamp);
            }

            // Runs even when the time was not valid, so every Reset starts a new fetch.
            _datetime.Refresh();
        }

        private static long Max(long a, long b)
        {
            return a > b ? a : b;
        }

        private void OnTimeFetched(bool isValid, long timestamp)
        {
            if (isValid)
            {
                // Offset = device seconds minus server seconds; Delay later subtracts it from
                // device time to estimate server time.
                _dataService.SetLong(TimestampOffset, LocalTime - _datetime.Timestamp);
            }
            else
            {
                _datetime.Refresh(_settings.DelayToRefreshTimestampIfFail);
            }
        }

        [Serializable]
        public class Settings
        {
            /// <summary>
            /// Defaults are in seconds (86400 is one day, 14400 four hours);
            /// DelayToRefreshTimestampIfFail is passed as a float to ITimestamp.Refresh.
            /// </summary>
            public long RewardDelay = 86400;
            public long FirstRewardDelay = 14400;
            public float DelayToRefreshTimestampIfFail = 5;
        }
    }
}
