/*
 * Each send checks whether an Android manager was made at construction, and either forwards the
 * event to it or writes a log line starting with "[Analytics]". The target is therefore fixed for
 * the controller's whole life.
 */
using System.Collections.Generic;
using Acme.Analytics;
using UnityEngine;

namespace Analytics
{
    /// <summary>
    /// Sends analytics events to the device's analytics through AndroidAnalyticsManager; off the
    /// device the events go to the log.
    /// </summary>
    public class AnalyticsController
    {
        private readonly AndroidAnalyticsManager _android;

        /// <summary>
        /// The platform is checked only here. Off Android, _android stays null, and that null is
        /// what sends every call to the log.
        /// </summary>
        public AnalyticsController()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                _android = new AndroidAnalyticsManager();
            }
        }

        public void SendEvent(string value)
        {
            if (_android != null)
                _android.Event(value);
            else
                Debug.Log("[Analytics] " + value);
        }

        /// <summary>
        /// Wraps the single value in a one-entry dictionary under the key "param", so it goes
        /// through the same path as other event data.
        /// </summary>
        public void SendEventParam(string value, string param)
        {
            SendEvent(value, new Dictionary<string, object> {{"param", param}});
        }

        public void SendEvent(string value, Dictionary<string, object> data)
        {
            // string.Join writes each dictionary entry in KeyValuePair form, for example "[param,
            // 5]".
            if (_android != null)
                _android.Event(value, data);
            else
                Debug.Log("[Analytics] " + value + " " + string.Join(", ", data));
        }
    }
}
