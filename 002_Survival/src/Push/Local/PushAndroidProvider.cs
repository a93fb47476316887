using Extentons.Bridge;
using UnityEngine;
using System;

namespace Push.Local
{
    /// <summary>
    /// Android push provider; the constructor creates the tap listener.
    /// </summary>
    public class PushAndroidProvider: IPushProvider
    {
        private readonly LocalPushListener _listener;
        private readonly INativeBridge _bridge;

        public PushAndroidProvider(Action<int> onLocal, Action<string> onFirebase)
        {
            // A fresh GameObject each time; LocalPushListener destroys it if one already exists.
            var go = new GameObject();
            _listener = go.AddComponent<LocalPushListener>();
            _listener.OnLocalPushClicked = onLocal;
            _listener.OnFirebasePushClicked = onFirebase;
        }
        
        public void SendPush(int id, string title, string message, long startDelay, long repeatDelay, int repeatCount)
        {
            
            
        }

        public void CancelPush(int id)
        {
        }

        public void CancelAllPush()
        {
        }
    }
}
