using System;
using UnityEngine;

namespace Advertising.AdSDK
{
    public class AdSDKListener : MonoBehaviour
    {
        /// <summary>
        /// 	Listener instance of app wall
        /// </summary>
        public Action<int> OnAppWall;
    

        /// <summary>
        /// Listener instance of advertise interstitial
        /// </summary>
        public Action<string> OnInterstitalStateChange;
        

        /// <summary>
        /// Listener instance of advertise video
        /// </summary>
        public Action<string> OnVideoStateChange;

        /// <summary>
        /// Listener instance of network state
        /// </summary>
        public Action<bool> OnNetworkStateChange;

        /// <summary>
        /// Last network state
        /// </summary>
        private NetworkReachability _networkState;


        /// <summary>
        /// Singleton listener
        /// </summary>
        private static AdSDKListener _instanceSdk;

        public void Awake()
        {
            // Only the first listener survives. Later ones destroy their own GameObject, so
            // handlers set on them never fire.
            if (_instanceSdk == null)
            {
                _instanceSdk = this;

                // Renamed to ADSDK and hidden from the hierarchy; it also survives scene loads.
                name = "ADSDK";
                gameObject.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(this.gameObject);

                // Reachability at startup becomes the last known network state.
                _networkState = Application.internetReachability;
                return;
            }

            Destroy(this.gameObject);
        }


        public void VIDEO(string state)
        {
            print("AdSDK\nVideo: " + state);

            // Handlers are optional. States that arrive before one is set are only printed.
            if (OnVideoStateChange == null)
                return;

            OnVideoStateChange(state);
        }

        public void INTERSTITIAL(string state)
        {
            print("AdSDK\nInterstitial: " + state);

            if (OnInterstitalStateChange == null)
                return;

            OnInterstitalStateChange(state);
        }
    }
}
