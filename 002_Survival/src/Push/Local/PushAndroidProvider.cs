using Extentons.Bridge;
using UnityEngine;
using System;

namespace Push.Local
{
    /// <summary>
    /// Android push provider; the constructor creates the tap listener. Pushes are scheduled by the
    /// device's push object (the activity proxy's GetPush); off the device the calls are only logged.
    /// </summary>
    public class PushAndroidProvider: IPushProvider
    {
        private readonly LocalPushListener _listener;
        private readonly INativeBridge _bridge;
        private const int ID_COUNT = 25;

        public PushAndroidProvider(Action<int> onLocal, Action<string> onFirebase)
        {
            // A fresh GameObject each time; LocalPushListener destroys it if one already exists.
            var go = new GameObject();
            _listener = go.AddComponent<LocalPushListener>();
            _listener.OnLocalPushClicked = onLocal;
            _listener.OnFirebasePushClicked = onFirebase;

            if (Application.platform != RuntimePlatform.Android)
            {
                _bridge = new EditorBridge();
                return;
            }

            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            var proxy = new AndroidBridge(currentActivity.GetStatic<AndroidJavaObject>("proxy"));
            _bridge = new AndroidBridge(proxy.Get<AndroidJavaObject>("GetPush"));
        }
        
        /// <summary>
        /// The native push repeats by its interval until cancelled, so the count is not passed on.
        /// </summary>
        public void SendPush(int id, string title, string message, long startDelay, long repeatDelay, int repeatCount)
        {
            if (repeatDelay > 0)
            {
                _bridge.Invoke("StartRepeatPush", id, startDelay, repeatDelay, title, message);
                return;
            }

            _bridge.Invoke("StartPush", id, startDelay, title, message);
        }

        public void CancelPush(int id)
        {
            _bridge.Invoke("StopPush", id);
        }

        /// <summary>
        /// Stops ids 100 to 125 as LocalPushAndroidProvider does.
        /// </summary>
        public void CancelAllPush()
        {
            for (var i = 100; i <= 100 + ID_COUNT; i++)
            {
                _bridge.Invoke("StopPush", i);
            }
        }
    }
}
