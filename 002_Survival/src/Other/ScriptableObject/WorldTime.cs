using UnityEngine;

namespace Other.ScriptableObject
{
    /// <summary>
    /// Length of the game's day: world time (the "WorldTime" observer) counts seconds, and
    /// SecondsInDay of them make one day of 24 hours.
    /// </summary>
    [CreateAssetMenu(menuName = "Settings/WorldTime", fileName = "WorldTime")]
    public class WorldTime : UnityEngine.ScriptableObject
    {
        [SerializeField] private float _secondsInDay = 1200f;

        public float SecondsInDay => _secondsInDay;
    }
}
