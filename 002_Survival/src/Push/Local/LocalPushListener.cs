/*
 * Receives push taps from native code as string messages and hands them to the callbacks set on
 * it. One instance is kept alive across scenes and hidden from the hierarchy.
 */
using UnityEngine;
using System;

namespace Push.Local
{
    public class LocalPushListener : MonoBehaviour
    {
        
        public Action<int> OnLocalPushClicked;
        public Action<string> OnFirebasePushClicked;
        private static LocalPushListener _instanceSdk;

        public void Awake()
        {
            // The first instance becomes the kept one. Any later instance destroys its own object,
            // so callbacks set on it never fire.
            if (_instanceSdk == null)
            {
                _instanceSdk = this;
                gameObject.name = "PushListener";
                gameObject.hideFlags = HideFlags.HideInHierarchy;
                DontDestroyOnLoad(gameObject);
            }
            else
                Destroy(gameObject);
        }

        public void PUSHED_LOCAL(string pushId)
        {
            
            // int.Parse throws on text that is not a whole number, and the callback is then not
            // called.
            var id = int.Parse(pushId);
            Debug.Log("[RALMEDEX] Info: onPushLocalRecieve: Notification with id [" + id + "]");
            // A null callback is skipped, so a tap that arrives before the callbacks are set is
            // only logged.
            if (OnLocalPushClicked != null) OnLocalPushClicked(id);
        }

        public void PUSHED_FIREBASE(string extra)
        {
            Debug.Log("[RALMEDEX] Info: onPushFirebaseRecieve: Notification with extra [" + extra + "]");
            if (OnFirebasePushClicked != null) OnFirebasePushClicked(extra);
        }
    }
}
