/*
 * Sends analytics events straight to the native Android analytics object, which the constructor
 * finds through the current activity's static proxy. Payload dictionaries are turned into JSON
 * strings by hand. Integer dictionaries are first copied into object dictionaries, and nested
 * object dictionaries become nested JSON objects.
 */
using System.Collections.Generic;
using System.Linq;
using Extentons.Bridge;
using UnityEngine;

namespace Acme.Analytics
{
    public class AndroidAnalyticsManager
    {
        private readonly AndroidBridge _proxy;
        private readonly AndroidBridge _analytics;
        
        public AndroidAnalyticsManager()
        {
            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            
            _proxy = new AndroidBridge(currentActivity.GetStatic<AndroidJavaObject>("proxy"));
            _analytics = new AndroidBridge(_proxy.Get<AndroidJavaObject>("GetAnalytics"));
        }

        public void Event(string value)
        {
            _analytics.Invoke("Send", value);
        }

        public void Event(string value, Dictionary<string, object> data)
        {
            _analytics.Invoke("Send", value, FromDictionaryToJson(data));
        }
        
        public void Event(string value, Dictionary<string, int> data)
        {
            _analytics.Invoke("Send", value, FromDictionaryToJson(data));
        }

        private string FromDictionaryToJson(Dictionary<string, object> dictionary)
        {
            // Values that are Dictionary<string, object> recurse unquoted; anything else is quoted
            // through its ToString, and null gives an empty string. Example: {level:3,
            // meta:{a:"b"}} gives {"level":"3","meta":{"a":"b"}}.
            var changed = dictionary.Select(kvp => kvp.Value is Dictionary<string, object> innerDictionary
                ? string.Format("\"{0}\":{1}", kvp.Key, FromDictionaryToJson(innerDictionary))
                : string.Format("\"{0}\":\"{1}\"", kvp.Key, kvp.Value));

            return "{" + string.Join(",", changed.ToArray()) + "}";
        }
        
        /// <summary>
        /// Ints end up quoted as well: {score:10} gives {"score":"10"}.
        /// </summary>
        private string FromDictionaryToJson(Dictionary<string, int> dictionary)
        {
            var result = new Dictionary<string, object>();

            foreach (var kvp in dictionary)
            {
                result.Add(kvp.Key, kvp.Value);
            }

            return FromDictionaryToJson(result);
        }

        public void Conversion()
        {
            // Calls the native Conversion on every call, without counting.
            _analytics.Invoke("Conversion");
        }
    }
}
