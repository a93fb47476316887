/*
 * Drives the device's banner ad through a bridge object that the proxy's initBanner call returns,
 * forwarding show, hide and destroy calls and reading the banner height back.
 */
using UnityEngine;

using Advertising.Enums;
using Advertising.Interfaces;
using Extentons.Bridge;

namespace Advertising.AdSDK
{
    public class AdSDKBannerProvider : IBannerProvider
    {
        private readonly INativeBridge _bridge;

        public AdSDKBannerProvider(AndroidJavaObject proxy)
        {
            _bridge = new AndroidBridge(proxy.Call<AndroidJavaObject>("initBanner"));
        }

        public void Show(BannerPosition position, int scene = 0)
        {
            // The position enum travels as its integer value and scene is passed unchanged,
            // defaulting to zero.
            _bridge.Invoke("show", (int) position, scene);
        }

        public void Hide()
        {
            _bridge.Invoke("hide");
        }

        public void Destroy()
        {
            _bridge.Invoke("destroy");
        }

        public int GetBannerHeight()
        {
            return _bridge.Invoke<int>("getBannerHeightPX");
        }
    }
}
