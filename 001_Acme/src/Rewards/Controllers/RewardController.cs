/*
 * Facade that exposes the reward timer and hands rewards out. GetRewards asks the injected
 * IRewardMagic for candidates, and Utilize passes the chosen one to IRewardUtilizator and restarts
 * the RewardStopwatch.
 */
using Acme.Rewards.Interfaces;
using Zenject;

namespace Acme.Rewards.Controllers
{
    public class RewardController
    {
        private readonly RewardStopwatch _stopwatch;
        private readonly IRewardUtilizator _utilizator;
        private readonly IRewardMagic _magic;

        [Inject] 
        public RewardController(RewardStopwatch stopwatch, IRewardUtilizator utilizator, IRewardMagic magic)
        {
            _stopwatch = stopwatch;
            _utilizator = utilizator;
            _magic = magic;
        }

        public long Delay { get { return _stopwatch.Delay; } }
        public bool IsDone { get { return _stopwatch.IsDone; } }

        public IReward[] GetRewards()
        {
            return _magic.Trick();
        }

        public void Utilize(IReward reward)
        {
            _utilizator.Utilize(reward);
            // Reset with no argument schedules the next reward RewardDelay seconds after the
            // current server time, provided that time is valid.
            _stopwatch.Reset();
        }
    }
}
