/*
 * Gives smoothly changing random values over game time from one shared fractal noise instance,
 * created on first use.
 */
using UnityEngine;

namespace Nordarex.GIPROXY
{
    /// <summary>
    /// random function with smoothness
    /// </summary>
    public class SmoothRandom
    {
        private static FractalNoise s_Noise;

        public static Vector3 GetVector3(float speed)
        {
            float speedX = Time.time * .01f * speed;
            return new Vector3(
                Get().HybridMultifractal(speedX, 15.73f, .58f),
                Get().HybridMultifractal(speedX, 63.94f, .58f),
                Get().HybridMultifractal(speedX, .2f, .58f));
        }
        public static float Get(float speed)
        {
            float speedX = Time.time * .01f * speed;
            // The time value is scaled by .01 a second time here, so Get changes a hundred times
            // slower than GetVector3 at the same speed.
            return Get().HybridMultifractal(speedX * .01f, 15.7f, .65f);
        }
        private static FractalNoise Get()
        {
            if (s_Noise == null)
            {
                s_Noise = new FractalNoise(1.27f, 2.04f, 8.36f);
            }
            return s_Noise;
        }
    }
}
