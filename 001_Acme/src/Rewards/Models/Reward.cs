/*
 * Plain IReward data: the kind of reward and how much of it.
 */
using Acme.Rewards.Enums;
using Acme.Rewards.Interfaces;

namespace Acme.Rewards.Models
{
    public class Reward : IReward
    {
        public RewardType Kind;
        public float Amount;
    }
}
