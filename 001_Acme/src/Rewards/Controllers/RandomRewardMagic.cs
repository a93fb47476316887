using System;
using System.Linq;
using Acme.Rewards.Interfaces;
using Acme.Rewards.Models;

namespace Acme.Rewards.Controllers
{
    /// <summary>
    /// Hands out one reward of the list, picked at random with odds weighted by Chance.
    /// </summary>
    public class RandomRewardMagic : IRewardMagic
    {
        private readonly RandomReward[] _rewards;

        public RandomRewardMagic(RandomReward[] rewards)
        {
            _rewards = rewards;
        }

        public IReward[] Trick()
        {
            var roll = UnityEngine.Random.Range(0, _rewards.Sum(reward => Math.Max(0, reward.Chance)));
            foreach (var reward in _rewards)
            {
                roll -= Math.Max(0, reward.Chance);
                if (roll < 0)
                    return new IReward[] {reward};
            }

            return new IReward[0];
        }
    }
}
