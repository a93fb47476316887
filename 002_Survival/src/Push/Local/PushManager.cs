/*
 * Creates the push controller with two tap handlers of its own, which log each tap and forward it
 * to static actions. Because those actions are static, code can subscribe without holding this
 * manager. With no subscriber, a tap is only logged.
 */
using UnityEngine;
using System;

namespace Push.Local
{
    public class PushManager
    {
        public readonly IPushController Controller;
        public static Action<string> OnFirebaseOpened;
        public static Action<int> OnLocalOpened;

        public PushManager()
        {
            Controller = new LocalPushController(OnLocalPushClicked, OnFirebasePushClicked);
        }

        public void OnLocalPushClicked(int id) {
            Debug.Log($"[PushManager]: OnLocalPushClicked = {id}");
            if (OnLocalOpened != null) {
                OnLocalOpened(id);
            }
        }
        
        public void OnFirebasePushClicked(string extra) {
            Debug.Log($"[PushManager]: OnFirebasePushClicked = {extra}");
            if (OnFirebaseOpened != null) {
                OnFirebaseOpened(extra);
            }
        }
    }
}
