/*
 * Time helpers: device-clock seconds and milliseconds, minute and second text for a duration, and
 * an obsolete coroutine that reads Unix time from a web service.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Acme.Utils
{
    public class TimeUtil
    {
        public static readonly DateTime JanFirst1970 = new DateTime(1970, 1, 1);

        public static long GetSeconds()
        {
            // Local-time ticks divided into seconds since year 1, not Unix time, so the result
            // suits differences only.
            return DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
        }

        public static long GetUtcSeconds()
        {
            // Adding 0.5 before the cast rounds to the nearest second: 10.6 becomes 11.
            var ts = (DateTime.Now.ToUniversalTime() - JanFirst1970).TotalSeconds + 0.5;
            return (long)ts;
        }

        public static long GetMilliseconds()
        {
            return DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        }

        public static string GetHMSFromSecons(int secons)
        {
            var time = TimeSpan.FromSeconds(secons);
            // Example: 3725 seconds gives 01:02:05, and 125 gives 02:05 because the hour part is
            // left out when it is zero.
            var str = time.Hours > 0 ? string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds) : string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
            return str;
        }

        public static string GetHMSFromSecons(long ticks)
        {
            // Takes ticks, not seconds: 50,000,000 ticks is 5 seconds and prints 00:05.
            return GetHMSFromSecons((int)(ticks / TimeSpan.TicksPerSecond));
        }

        [Obsolete("Use a InternetTimestamp and instead")]
        public static void GetTimeByInternet(MonoBehaviour dummy, Action<int> onGetTime)
        {
            try
            {
                dummy.StartCoroutine(GetTime(onGetTime));
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                // A failure to start the coroutine is reported as -1, the same value the coroutine
                // uses for a failed request.
                onGetTime(-1);
            }
        }

        private static IEnumerator GetTime(Action<int> onGetTime)
        {
            var url = "http://www.timeapi.org/utc/now?format=%25s";
            var http = new WWW(url);

            yield return http;

            if (!http.isDone) yield break;

            if (string.IsNullOrEmpty(http.text) == false && string.IsNullOrEmpty(http.error))
            {
                var time = 0;
                // TryParse sets time to 0 when the body is not a number, so callers get 0 there
                // and -1 only for an empty body or a request error.
                int.TryParse(http.text, out time);
                onGetTime(time);
            }
            else
            {
                onGetTime(-1);
            }
        }
    }
}
