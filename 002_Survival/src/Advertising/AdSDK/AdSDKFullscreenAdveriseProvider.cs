/*
 * Tracks the load and show cycle of one fullscreen ad kind reached through a device bridge, and
 * reports preload and show results through callbacks. A subclass points the listener at
 * ListenState, so state strings from the device move the state. READY and FAIL answer a pending
 * preload, while REWARD and SHOWED answer a pending show after a short delay, run as a coroutine
 * on the listener. With autopreload on, callers' Preload is refused and loading runs internally:
 * after each show, and twenty seconds after a failed load.
 */
using System;
using System.Collections;
using UnityEngine;

using Advertising.Enums;
using Advertising.Interfaces;
using Extentons.Bridge;

namespace Advertising.AdSDK
{
    public class AdSDKFullscreenAdveriseProvider : IAdvertiseProvider
    {
        /// <summary>
        /// 	 Instance proxy bridge
        /// </summary>
        protected INativeBridge _bridge;

        /// <summary>
        /// State instance
        /// </summary>
        private AdState _currentState;

        /// <summary>
        /// Action callback for preload
        /// </summary>
        private Action<Result> _preloadAction;

        /// <summary>
        /// Action callback for show
        /// </summary>
        private Action<Result> _onShowResult;

        private readonly bool _autopreload;

        /// <summary>
        ///     Listener
        /// </summary>
        private readonly AdSDKListener _sdk;

        private INativeBridge _staticBridge;


        public AdSDKFullscreenAdveriseProvider(INativeBridge bridge, AdSDKListener sdk, bool autopreload)
        {
            _bridge = bridge;
            _sdk = sdk;
            _autopreload = autopreload;

            // Starting in Loading lets a first Preload wait for the device's first READY or FAIL
            // instead of starting another load.
            _currentState = AdState.Loading;
        }

        private INativeBridge Bridge => _bridge;

        private INativeBridge StaticBridge => _staticBridge;

        /// <summary>
        /// Reads the show callback only when the delay ends, then clears it, so a later state
        /// string finds it null and reports nothing.
        /// </summary>
        private IEnumerator DismissTimer(float time)
        {
            yield return new WaitForSeconds(time);

            if (_onShowResult != null)
                _onShowResult.Invoke(Result.Success);

            _onShowResult = null;
        }

        private IEnumerator FailTimer(float time)
        {
            yield return new WaitForSeconds(time);

            if (_onShowResult != null)
                _onShowResult.Invoke(Result.Fail);

            _onShowResult = null;
        }

        /// <summary>
        /// Waits five seconds after a show before loading the next ad. Passing false means any
        /// stored preload callback gets GlobalError if a load is already running or an ad is ready.
        /// </summary>
        private IEnumerator PreloadAfterShow()
        {
            yield return new WaitForSeconds(5);

            _Preload(false);
        }

        #region Public methods

        /// <summary>
        /// Shows the loaded ad; its REWARD or SHOWED state reports Success. With no ad ready the
        /// result is Fail, a frame later as a shown ad's would be. With autopreload on, the next ad
        /// is loaded after the show.
        /// </summary>
        public void Show(Action<Result> onShowResult)
        {
            _onShowResult = onShowResult;

            if (!IsReady())
            {
                // The field is read only when the timer fires, so if another Show replaces the
                // callback first, the newer callback receives this Fail.
                _sdk.StartCoroutine(FailTimer(0.01f));
                return;
            }

            // For providers that use the base IsReady, marking NotReady here stops a second Show
            // for the same ad and lets _Preload start a new load.
            _currentState = AdState.NotReady;
            Bridge.Invoke("show");

            if (_autopreload)
                _sdk.StartCoroutine(PreloadAfterShow());
        }

        public void Preload(Action<Result> onPreloadResult)
        {
            if (_autopreload)
            {
                if (onPreloadResult != null)
                    onPreloadResult(Result.GlobalError);
                return;
            }

            if (IsNotInternetConnection())
            {
                if (onPreloadResult != null)
                    onPreloadResult(Result.NoInternet);
                return;
            }


            // Taken before the assignment. Null means no preload is pending, so this caller may
            // wait on a running load; otherwise _Preload answers this caller with GlobalError.
            bool isNullListener = _preloadAction == null;


            // Listener can be override
            _preloadAction = onPreloadResult;

            _Preload(isNullListener);
        }


        /// <summary>
        /// Preload logic
        /// </summary>
        /// <param name="isNullListener">true, if no current action</param>
        private void _Preload(bool isNullListener)
        {
            // Example: a first Preload while Loading returns with its callback stored, and
            // SwitchState answers it later. A second Preload before READY overwrites that
            // callback, gets GlobalError and clears it, so the first caller hears nothing.
            if (_currentState == AdState.Loading || IsReady())
            {
                if (isNullListener)
                    return;

                if (_preloadAction != null)
                    _preloadAction.Invoke(Result.GlobalError);

                _preloadAction = null;
            }
            else
            {
                _currentState = AdState.Loading;
                Bridge.Invoke("load");
            }
        }

        /// <summary>
        /// If ad object is appropriate instance may override this method
        /// </summary>
        /// <returns>true, if is ready for show</returns>
        public virtual bool IsReady()
        {
            return _currentState == AdState.Ready;
        }

        /// <summary>
        /// Get current state
        /// </summary>
        /// <returns>instance state</returns>
        public AdState GetState()
        {
            return _currentState;
        }

        #endregion


        /// <summary>
        /// Only these four strings are accepted; any other value, including null, throws
        /// InvalidOperationException.
        /// </summary>
        protected void ListenState(string state)
        {
            if (state != null)
            {
                switch (state)
                {
                    case "READY":
                        SwitchState(AdState.Ready);
                        break;

                    case "FAIL":
                        SwitchState(AdState.NotReady);
                        break;

                    case "REWARD":
                        // REWARD answers the show almost at once and SHOWED only after two
                        // seconds; both report Success.
                        _sdk.StartCoroutine(DismissTimer(0.01f));
                        break;

                    case "SHOWED":
                        _sdk.StartCoroutine(DismissTimer(2));
                        break;

                    default:
                        throw new InvalidOperationException("Check Listener");
                }
            }
            else
            {
                throw new InvalidOperationException("Check Listener");
            }
        }

        private void SwitchState(AdState state)
        {
            _currentState = state;

            // Each FAIL under autopreload starts its own retry coroutine.
            if (_currentState == AdState.NotReady && _autopreload)
                _sdk.StartCoroutine(Autopreload());

            if (_preloadAction == null)
                return;

            // Ready maps to Result value 0 and any other state to value 2; the callback fires once
            // and is cleared.
            _preloadAction.Invoke((Result) (_currentState == AdState.Ready ? 0 : 2));
            _preloadAction = null;
        }

        private IEnumerator Autopreload()
        {
            yield return new WaitForSeconds(20);

            // Skips the load if the state changed during the wait, for example to Ready.
            if (_currentState == AdState.NotReady)
                _Preload(false);
        }

        #region Internet Reachability

        /// <summary>
        /// Only the no-network case counts; carrier or local-network reachability both pass.
        /// </summary>
        private static bool IsNotInternetConnection()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        #endregion
    }
}
