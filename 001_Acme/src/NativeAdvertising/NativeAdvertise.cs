/*
 * Wraps one native ad request for a caller. Initialize creates a process-wide NativeSdk, Get
 * builds a request around three callbacks, and the Load coroutine pulls an ad from that SDK and
 * reports it through the callbacks. Texts go out first through onData. The image follows through
 * onTexture, either at once from a texture already on the ad or after the file loader downloads
 * it. Click and ItVisible forward user events for the ad that Load last took, so Load must have
 * found one first.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace Acme.NativeAdvertising
{
    public class NativeAdvertise
    {
        /// <summary>
        /// Null before Initialize and off Android. In that state Get throws, and Load, Click and
        /// ItVisible rely on Get having succeeded.
        /// </summary>
        [CanBeNull] private static NativeSdk _sdk;

        private readonly Action<NativeAdvertiseData> _onData;
        private readonly Action<Texture2D> _onTexture;
        private readonly Action _onFailed;

        private FilesCache.FileLoader _fileLoader;
        private NativeAdvertiseData _data;

        public NativeAdvertise(Action<NativeAdvertiseData> onData, Action<Texture2D> onTexture, Action onFailed)
        {
            _onData = onData;
            _onTexture = onTexture;
            _onFailed = onFailed;
        }

        public static void Initialize()
        {
            // Calling Initialize again replaces the shared SDK. The SDK lives on the device only.
            _sdk = null;
            if (Application.platform != RuntimePlatform.Android)
                return;

            _sdk = new NativeSdk();
            _sdk.Initialize();
        }

        public static bool IsInitialized
        {
            get { return _sdk != null && _sdk.IsInitialized; }
        }

        public static bool IsAvailable
        {
            get { return IsInitialized && _sdk.IsAvailable; }
        }

        public static NativeAdvertise Get(Action<NativeAdvertiseData> onData, Action<Texture2D> onTexture, Action onFailed)
        {
            if (_sdk == null)
            {
                // The failure callback runs before the exception is thrown, so the caller's
                // failure path is taken even if the exception propagates.
                onFailed();
                throw new Exception("NativeSdk is not initialized!");
            }
            return new NativeAdvertise(onData, onTexture, onFailed);
        }

        /// <summary>
        /// Takes the next ad from the SDK and reports failure when there is none. An ad whose image
        /// is not loaded yet shows its texts, then its image once the file loader has it.
        /// </summary>
        public IEnumerator Load()
        {
            _data = _sdk.Get();
            if (_data == null)
            {
                _onFailed();
                yield break;
            }

            // A texture is already present when the SDK rotates back to an ad whose image an
            // earlier request decoded, so no download is needed.
            if (_data.Texture == null)
            {
                _onData(_data);
                // onData has already run, so the texts appear while the download is awaited;
                // OnLoad receives the downloaded bytes.
                _fileLoader = new FilesCache.FileLoader(_data.Image) {Callback = OnLoad};
                yield return _fileLoader.Load();
                yield break;
            }

            _onData(_data);
            _onTexture(_data.Texture);
        }

        private void OnLoad(byte[] data)
        {
            var texture = new Texture2D(1, 1);

            // Bytes that don't decode call neither onTexture nor onFailed, and the ad keeps no
            // texture, so a later Load of the same ad downloads again.
            if (!texture.LoadImage(data))
                return;
            
            // The texture is stored on the shared ad data, so the next Load that rotates to this
            // ad skips the download. NativeAdvertiseData.Dispose destroys it when the SDK drops
            // the ad.
            _data.Texture = texture;
            _onTexture(texture);
        }

        public void Click()
        {
            D.Log("Click");
            // Clicked makes NativeSdk.Get drop this ad from its cache on its next call.
            _data.Clicked = true;
            _sdk.Click(_data.Id);
        }

        public void ItVisible()
        {
            // The flag lives on ad data shared across requests, so an impression is sent at most
            // once per ad object even if several requests show it.
            if (_data.Visible) return;
            _data.Visible = true;
            _sdk.ItVisible(_data.Id);
        }
    }
}
