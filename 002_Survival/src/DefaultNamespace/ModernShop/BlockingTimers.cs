using Acme.Timer;

namespace DefaultNamespace.ModernShop
{
    /// <summary>
    /// Timers (Acme's, by uid) that keep a shop cell's button blocked until they run out.
    /// </summary>
    public class BlockingTimers
    {
        private readonly TimersManager _timers;

        public BlockingTimers(TimersManager timers)
        {
            _timers = timers;
        }

        /// <summary>
        /// Whole seconds left, 0 once the timer has run out.
        /// </summary>
        public int RemainingTime(string uid)
        {
            return _timers.IsFinish(uid) ? 0 : (int)_timers.GetTime(uid);
        }
    }
}
