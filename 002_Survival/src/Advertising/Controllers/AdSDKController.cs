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
            // The listener is a MonoBehaviour and needs a GameObject to live on.
            var gSDK = new GameObject();
            _sdkListener = gSDK.AddComponent<AdSDKListener>();

            // The handler is given the listener; no reference to it is kept here.
            new CrashHandler(_sdkListener);

            D.Plain("fuck AutoPreload???").Red.Log();

            // Each flag is tested on its own, so both can be set at once.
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

    }
}
