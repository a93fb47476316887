/*
 * Interstitial variant of the fullscreen provider: its bridge comes from the proxy's
 * initInterstitial, and the listener's interstitial channel feeds ListenState. Readiness comes
 * from a static flag on the proxy instead of the tracked state, and Show and _Preload both use it.
 */
using UnityEngine;

using Extentons.Bridge;

namespace Advertising.AdSDK
{
    public class AdSDKInterstitialProvider : AdSDKFullscreenAdveriseProvider
    {
        private readonly AndroidJavaObject _proxy;

        public AdSDKInterstitialProvider(AndroidJavaObject proxy, AdSDKListener sdk, bool autopreload) 
            : base(new AndroidBridge(proxy.Call<AndroidJavaObject>("initInterstitial")), sdk, autopreload)
        {
            sdk.OnInterstitalStateChange = ListenState;

            _proxy = proxy;
        }

        public override bool IsReady()
        {
            return _proxy.GetStatic<bool>("isFSReady");
        }

    }
}
