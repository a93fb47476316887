using System.Collections;
using UnityEngine;

namespace Acme.Timestamps
{
    public static class CoRoutineUtil
    {
        /// <summary>
        /// Waits the given real-time seconds, one check a step.
        /// </summary>
        public static IEnumerator WaitSeconds(float seconds)
        {
            var end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end)
            {
                yield return null;
            }
        }
    }
}
