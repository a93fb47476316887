using System;
using Advertising.Controllers;
using Advertising.Enums;
using UnityEngine;

namespace Advertising
{
    /// <summary>
    /// The game's ads through the device's ad SDK (AdSDKController). The SDK lives on the device
    /// only: elsewhere no ad is ever ready and a show or preload ends with NoAdvertise.
    /// </summary>
    public class AdvertiseManager
    {
        private readonly AdSDKController _controller;

        public AdvertiseManager(int autopreload = 0
            , string key = "YOUR_AD_SDK_KEY")
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }

            _controller = new AdSDKController(autopreload);
            _controller.Initialize(key);
        }

        public bool IsReady(AdvertiseType type)
        {
            return _controller != null && _controller.IsReady(type);
        }

        public void Preload(AdvertiseType type, Action<Result> onPreload)
        {
            if (_controller == null)
            {
                onPreload?.Invoke(Result.NoAdvertise);
                return;
            }

            _controller.Preload(type, onPreload);
        }

        public void Show(AdvertiseType type, Action<Result> onShow)
        {
            if (_controller == null)
            {
                onShow?.Invoke(Result.NoAdvertise);
                return;
            }

            _controller.Show(type, onShow);
        }

        public void ShowBanner(BannerPosition position)
        {
            _controller?.ShowBanner(position);
        }

        public void HideBanner()
        {
            _controller?.HideBanner();
        }
    }
}
