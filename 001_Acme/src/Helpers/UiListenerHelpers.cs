/*
 * Extension methods that add, remove or clear click listeners on Buttons and value-change
 * listeners on Sliders.
 */
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Acme.Helpers
{
    public static class UiListenerHelpers
    {
        public static void ListenClick(this Button button, Action callback)
        {
            button.onClick.AddListener(callback.Invoke);
        }

        public static void ListenClick<T>(this Button button, Action<T> callback, T value)
        {
            // Each call adds a new lambda that captures value, so UnlistenClick cannot match it
            // and only UnlistenAll removes it.
            button.onClick.AddListener(() => { callback.Invoke(value); });
        }

        /// <summary>
        /// The new delegate wraps the same callback instance's Invoke method, so it matches a
        /// listener that ListenClick added for that instance.
        /// </summary>
        public static void UnlistenClick(this Button button, Action callback)
        {
            button.onClick.RemoveListener(callback.Invoke);
        }

        /// <summary>
        /// Clears every listener on the button, including any added outside these helpers.
        /// </summary>
        public static void UnlistenAll(this Button button)
        {
            button.onClick.RemoveAllListeners();
        }

        public static void ListenChange(this Slider slider, Action<float> callback)
        {
            slider.onValueChanged.AddListener(callback.Invoke);
        }

        public static void UnlistenAll(this Slider slider)
        {
            slider.onValueChanged.RemoveAllListeners();
        }
    }
}
