/*
 * Sets up Android ads. The constructor creates the hidden listener object and reads the
 * autopreload bit flags. Initialize then fetches the proxy from the current Unity activity, starts
 * it with the key and builds the four providers. Initialize must run before any other call,
 * because the providers are null until then. Video requests go to the video provider and every
 * other type goes to the interstitial provider.
 */
using System;
using UnityEngine;

using Advertising.Enums;
using Advertising.AdSDK;
using Extentons.Utils;

namespace Advertising.Controllers
{


    public class AdSDKController
    {
        private readonly AdSDKListener _sdkListener;

        private AndroidJavaObject _proxy;

        private Interfaces.IAdvertiseProvider _videoAd;

        private Interfaces.IAdvertiseProvider _interstitalAd;

        private Interfaces.IBannerProvider _bannerAd;

        private Interfaces.INativeProvider _nativeAd;

        private bool _autoPreloadVideo;
        private bool _autoPreloadInterstitial;


        public AdSDKController(int autopreload)
        {
            // The listener object must exist before the providers, which register their state
            // callbacks on it and run their timers as its coroutines.
            var gSDK = new GameObject();
            _sdkListener = gSDK.AddComponent<AdSDKListener>();

            new CrashHandler(_sdkListener);

            D.Plain("fuck AutoPreload???").Red.Log();

            // Example: autopreload 3 sets both flags, 2 only video, 1 only interstitial.
            if ((autopreload & AutoPreload.Video) > 0)
            {
                _autoPreloadVideo = true;
                D.Plain("fuck AutoPreload Video").Red.Log();
            }

            if ((autopreload & AutoPreload.Interstitial) > 0)
            {
                _autoPreloadInterstitial = true;
                D.Plain("fuck AutoPreload Interstitial").Red.Log();
            }

        }

        /// <summary>
        /// Starts the device's ad SDK with the app key through the activity's proxy, as the other
        /// device bridges reach it, and makes a provider for each kind of ad.
        /// </summary>
        public void Initialize(string key)
        {
            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            _proxy = currentActivity.GetStatic<AndroidJavaObject>("proxy");
            // The key is sent before any provider asks the proxy for its bridge.
            _proxy.Call("init", key);

            _videoAd = new AdSDKVideoProvider(_proxy, _sdkListener, _autoPreloadVideo);
            _interstitalAd = new AdSDKInterstitialProvider(_proxy, _sdkListener, _autoPreloadInterstitial);
            _bannerAd = new AdSDKBannerProvider(_proxy);
            _nativeAd = new AdSDKNativeProvider(_proxy);
        }

        public bool IsReady(AdvertiseType type)
        {
            return Provider(type).IsReady();
        }

        public void Preload(AdvertiseType type, Action<Result> onPreload)
        {
            Provider(type).Preload(onPreload);
        }

        public void Show(AdvertiseType type, Action<Result> onShow)
        {
            Provider(type).Show(onShow);
        }

        public void ShowBanner(BannerPosition position)
        {
            // scene keeps its default of zero.
            _bannerAd.Show(position);
        }

        public void HideBanner()
        {
            _bannerAd.Hide();
        }

        private Interfaces.IAdvertiseProvider Provider(AdvertiseType type)
        {
            return type == AdvertiseType.Video ? _videoAd : _interstitalAd;
        }

    }
}
