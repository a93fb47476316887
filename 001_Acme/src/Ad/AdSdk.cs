/*
 * Connects the game to a native Android proxy object for ads and analytics. Zenject calls
 * Initialize once the component is injected. Initialize keeps the object alive across scene loads,
 * looks up the proxy on the current activity and the proxy's analytics object, then counts one
 * call toward a conversion. The ad properties hand out fresh bridges to native ad objects. The
 * Event overloads forward analytics sends, and OnVideoFinished runs an assigned callback, ignoring
 * its string argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Extentons.Bridge;
using Zenject;

namespace Acme.Ad
{
    public class AdSdk : MonoBehaviour
    {
        private AndroidBridge _proxy;
        private AndroidBridge _analytics;
        
        /// <summary>
        /// Kept in PlayerPrefs under "conversions", so the count survives restarts; a missing key
        /// reads as 0.
        /// </summary>
        private static int Conversions
        {
            get { return PlayerPrefs.GetInt("conversions", 0); }
            set { PlayerPrefs.SetInt("conversions", value); }
        }

        [Inject]
        private void Initialize()
        {
            // Only this method sets _proxy, so a second injection into the same instance throws
            // here.
            if (_proxy != null)
                throw new Exception("Only one instance of Sdk per game.");

            DontDestroyOnLoad(gameObject);
            name = "AdSdk";
            gameObject.hideFlags = HideFlags.HideInHierarchy;
            
            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            _proxy = new AndroidBridge(currentActivity.GetStatic<AndroidJavaObject>("proxy"));
            _analytics = new AndroidBridge(_proxy.Get<AndroidJavaObject>("GetAnalytics"));

            Conversion();
        }
        
        public AndroidBridge Interstitial
        {
            // Each read asks the proxy again and wraps the result in a new bridge; Video and
            // Banner work the same way.
            get { return new AndroidBridge(_proxy.Get<AndroidJavaObject>("GetInterstitial")); }
        }
        
        public AndroidBridge Video
        {
            get { return new AndroidBridge(_proxy.Get<AndroidJavaObject>("GetVideo")); }
        }
        
        public AndroidBridge Banner
        {
            get { return new AndroidBridge(_proxy.Get<AndroidJavaObject>("GetBanner")); }
        }
        
        public void Event(string value)
        {
            _analytics.Invoke("Send", value);
        }

        public void Event(string value, Dictionary<string, string> data)
        {
            _analytics.Invoke("Send", value, FromDictionaryToJson(data));
        }
        
        public void Event(string value, string data)
        {
            _analytics.Invoke("Send", value, data);
        }

        public string FromDictionaryToJson(Dictionary<string, string> dictionary)
        {
            // Builds a flat object with every value quoted: {a:1, b:2} gives {"a":"1","b":"2"}, an
            // empty dictionary gives {}, and a null dictionary makes Select throw.
            var changed = dictionary.Select(kvp => string.Format("\"{0}\":\"{1}\"", kvp.Key, kvp.Value));
            return "{" + string.Join(",", changed.ToArray()) + "}";
        }

        public void Conversion()
        {
            Conversions++;

            // Example: a stored 2 becomes 3, the native Conversion call fires and the count goes
            // back to 0, so it fires on every third call.
            if (Conversions == 3)
            {
                _analytics.Invoke("Conversion");
                Conversions = 0;
            }
        }

        public Action OnVideoFinishedCallback;

        public void OnVideoFinished(string value)
        {
            if (OnVideoFinishedCallback != null)
                OnVideoFinishedCallback();
        }
    }
}
