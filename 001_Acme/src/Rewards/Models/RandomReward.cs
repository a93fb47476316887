/*
 * A Reward with an extra serialized integer Chance field.
 */
using System;


namespace Acme.Rewards.Models
{
    [Serializable]
    public class RandomReward : Reward
    {
        public int Chance;
    }
}
