namespace Acme.Rewards.Interfaces
{
    /// <summary>
    /// Picks the rewards of one payout.
    /// </summary>
    public interface IRewardMagic
    {
        IReward[] Trick();
    }
}
