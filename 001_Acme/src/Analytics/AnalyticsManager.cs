/*
 * Forwards analytics events to an injected AnalyticsController. Only the name-only overload also
 * logs to the Unity console, and payloads with int values are boxed into an object dictionary
 * before sending.
 */
using System.Collections.Generic;
using Analytics;
using UnityEngine;
using Zenject;

namespace Acme.Analytics
{
    public sealed class AnalyticsManager
    {
        private readonly AnalyticsController _analytics;

        [Inject]
        public AnalyticsManager(AnalyticsController analytics)
        {
            _analytics = analytics;
        }

        public void Event(string value)
        {
            _analytics.SendEvent(value);
            Debug.Log("[Raft] Send event " + value);
        }

        public void Event(string value, string param)
        {
            _analytics.SendEventParam(value, param);
        }

        public void Event(string value, Dictionary<string, object> data)
        {
            _analytics.SendEvent(value, data);
        }

        public void Event(string value, Dictionary<string, int> data)
        {
            _analytics.SendEvent(value, FromIntToObjects(data));
        }

        /// <summary>
        /// Copies each pair and boxes the int. A null dictionary throws in the foreach, and keys
        /// stay unique because the source is already a dictionary.
        /// </summary>
        private Dictionary<string, object> FromIntToObjects(Dictionary<string, int> dictionary)
        {
            var result = new Dictionary<string, object>();

            foreach (var kvp in dictionary)
            {
                result.Add(kvp.Key, kvp.Value);
            }

            return result;
        }
    }
}
