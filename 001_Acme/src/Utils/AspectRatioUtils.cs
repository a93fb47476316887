using UnityEngine;

namespace Utils
{
    public static class AspectRatioUtils
    {
        /// <summary>
        /// The screen's long side over its short side, e.g. 1.78 for 1920x1080.
        /// </summary>
        public static float Aspect()
        {
            return (float) Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
        }
    }
}
