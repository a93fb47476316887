/*
 * Fetches a timestamp from a URL and keeps it current between fetches by adding the
 * realtimeSinceStartup seconds elapsed since the answer arrived. Refresh starts a fetch coroutine
 * on an AsyncProcessor, which Tick drives each frame. Each fetch ends by firing OnTimeFetched with
 * the validity and the timestamp, also when offline. The injected ITimestampParser turns the
 * response text into a number.
 */
using Acme.Interfaces;
using System.Collections;
using UnityEngine;
using Zenject;

namespace Acme.Timestamps
{
    public class RobustTimestamp : ITimestamp, ITickable
    {
        private long _timestamp;
        /// <summary>
        /// Realtime second at which _timestamp was received.
        /// </summary>
        private float _timeSinceStartup;

        private readonly string _timeApiUrl;
        private readonly AsyncProcessor _asyncHandler;
        private readonly ITimestampParser _parser;
        private readonly Signals.OnTimeFetched _onTimeFetched;

        [Inject]
        public RobustTimestamp(Signals.OnTimeFetched onTimeFetched, AsyncProcessor asyncHandler, ITimestampParser parser, string timeApiUrl)
        {
            _onTimeFetched = onTimeFetched;
            _asyncHandler = asyncHandler;
            _parser = parser;
            _timeApiUrl = timeApiUrl;
        }

        public bool IsValid { get; private set; }

        public long Timestamp
        {
            // Example: 1000 received at realtime 12.0 reads 1005 at realtime 17.5, since the
            // 5.5-second gap is truncated to 5.
            get { return _timestamp + (long)(Time.realtimeSinceStartup - _timeSinceStartup); }
            private set { _timestamp = value; }
        }

        public void Tick()
        {
            if (_asyncHandler.IsRunning) _asyncHandler.Tick();
        }

        public void Refresh()
        {
            _asyncHandler.Process(GetTime());
        }

        public void Refresh(float delay)
        {
            // Delays are clamped to at least half a second.
            _asyncHandler.Process(WaitAndRefresh(Mathf.Max(delay, 0.5f)));
        }

        private IEnumerator WaitAndRefresh(float delay)
        {
            yield return CoRoutineUtil.WaitSeconds(delay);
            yield return GetTime();
        }

        private IEnumerator GetTime()
        {
            // IsValid is cleared first, so readers see an invalid time while the request runs and
            // after a failed one.
            IsValid = false;
            Timestamp = -1;

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                _onTimeFetched.Fire(IsValid, Timestamp);
                yield break;
            }

            var http = new WWW(_timeApiUrl);

            yield return http;
            // Only keeps waiting if the request is still not done after the yield above.
            while (!http.isDone)
            {
                yield return null;
            }

            // An empty body or an error leaves IsValid false and _timestamp at -1; a body that
            // fails to parse gives the same through the parser's -1.
            if (!string.IsNullOrEmpty(http.text) && string.IsNullOrEmpty(http.error))
            {
                IsValid = _parser.Parse(http.text);
                _timeSinceStartup = Time.realtimeSinceStartup;
                _timestamp = _parser.Timestamp;
            }

            _onTimeFetched.Fire(IsValid, Timestamp);
        }
    }
}
