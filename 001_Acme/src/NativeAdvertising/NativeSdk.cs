/*
 * Caches ads fetched from an Android native-ad plugin and hands them out in rotation. Initialize
 * reaches the plugin object through the current Unity activity and wraps it in an AndroidBridge.
 * Every other member calls plugin methods by name through that bridge, so Initialize must run
 * first. Get fills the cache up to five ads, or fewer when the plugin reports fewer, and asks for
 * more when the last request is over 150 seconds old. It also drops clicked or expired ads and
 * otherwise returns cached ads round-robin.
 */
using System;
using System.Collections.Generic;
using Extentons.Bridge;
using JetBrains.Annotations;
using UnityEngine;

namespace Acme.NativeAdvertising
{
    public class NativeSdk
    {
        private const int Cache = 5;
        private const int TimeToLive = 150; // in seconds
        private readonly List<NativeAdvertiseData> _advertise = new List<NativeAdvertiseData>();
        private long _lastRequest = -1;
        /// <summary>
        /// _last is the round-robin cursor; _used counts every ad ever parsed, including ones since
        /// removed from _advertise.
        /// </summary>
        private int _last;
        private int _used;
        private AndroidJavaObject _proxy;

        private INativeBridge _bridge;

        public void Initialize()
        {
            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            _proxy = currentActivity.GetStatic<AndroidJavaObject>("proxy");
            _bridge = new AndroidBridge(_proxy.Get<AndroidJavaObject>("nativeAd"));
        }

        private int _available = -1;

        public bool IsInitialized
        {
            get
            {
                // Reading this property has a side effect: while the plugin reports not
                // initialized, each read sends loadMore and restamps _lastRequest.
                if (Get<bool>("isInitialized")) return true;
                
                // if SDK isn't initialized then we need to init it
                Refresh();
                return false;
            }
        }

        public bool IsAvailable
        {
            // _used - _advertise.Count is the number of ads already taken and dropped, and the
            // plugin's total must exceed it. Example: a total of 4, with 6 used and 3 still
            // cached, gives 4 - 3 = 1 > 0, so true.
            get { return Available - (_used - _advertise.Count) > 0; }
        }

        [PublicAPI] public int Available
        {
            get
            {
                // Queried from the plugin on every read, so each use in Get and IsAvailable is a
                // bridge call.
                _available = Get<int>("getTotalCount");
                return _available;
            }
        }

        private static long GetTimestamp()
        {
            // ToFileTime counts from 1601 UTC, so this gives seconds since 1601, not Unix time;
            // only differences between these values are used.
            return DateTime.UtcNow.ToFileTime() / TimeSpan.TicksPerSecond; // to get to seconds from 100-nanosecond intervals
        }

        [CanBeNull]
        public NativeAdvertiseData Get()
        {
            // Example: 3 cached and 10 reported gives 3 < min(5, 10) = 5, so a new ad is parsed
            // instead of rotating.
            if (_advertise.Count < Mathf.Min(Cache, Available))
                return GetNew();

            var timestamp = GetTimestamp();
            if (timestamp - _lastRequest > TimeToLive) Refresh();

            for (var i = 0; i < _advertise.Count; i++)
            {
                // An ad is kept only while unclicked and at most 150 seconds old. The first one
                // that fails this test is disposed and removed, and Get restarts, which may then
                // fetch a replacement through GetNew.
                if (!_advertise[i].Clicked && timestamp - _advertise[i].Timestamp <= TimeToLive) continue;
                _advertise[i].Dispose();
                _advertise.RemoveAt(i);
                return Get();
            }
            
            if (_advertise.Count == 0) return null;
            // Example: with 5 cached and _last at 7, this returns index 2 and moves the cursor to
            // 8.
            var current = _last++ % _advertise.Count;
            return _advertise[current];
        }

        public void Click(int index)
        {
            Call("sendClick", index);
        }

        public void ItVisible(int index)
        {
            Call("sendImpression", index);
        }

        private void Refresh()
        {
            Call("loadMore");
            _lastRequest = GetTimestamp();
        }

        [CanBeNull]
        private NativeAdvertiseData GetNew()
        {
            var value = Get<string>("getCurrentJSON");
            if (string.IsNullOrEmpty(value))
            {
                // No ad is ready yet, so a load is requested and null is returned; unlike Refresh,
                // this does not restamp _lastRequest.
                Call("loadMore");
                return null;
            }
            var jsonIndex = Get<int>("getCurrentIndex");
            var _new = JsonUtility.FromJson<NativeAdvertiseData>(value);
            // The Id later sent with clicks and impressions is the plugin's current index minus
            // one.
            _new.Id = jsonIndex - 1;
            _new.Timestamp = GetTimestamp();
            _new.Clicked = false;
            _advertise.Add(_new);
            _used++;
            return _new;
        }

        private void Call<T>(string name, T value)
        {
            _bridge.Invoke(name, value);
        }

        private void Call(string name)
        {
            _bridge.Invoke(name);
        }

        [CanBeNull]
        private T Get<T>(string name)
        {
            return _bridge.Invoke<T>(name);
        }
    }
}
