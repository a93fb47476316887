using UnityEngine;

namespace Plugins.Extensions.Acme.Utils
{
    /// <summary>
    /// Price in dublons of skipping a wait.
    /// </summary>
    public static class Cost
    {
        /// <summary>Seconds of waiting that one dublon skips.</summary>
        private const float SECONDS_PER_DUBLON = 60f;

        /// <summary>
        /// One dublon per started minute left; nothing for a wait that is over. For example 61
        /// seconds cost 2.
        /// </summary>
        public static int GetInt(float seconds)
        {
            return seconds <= 0 ? 0 : Mathf.CeilToInt(seconds / SECONDS_PER_DUBLON);
        }
    }
}
