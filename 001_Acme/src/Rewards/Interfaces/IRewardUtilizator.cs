namespace Acme.Rewards.Interfaces
{
    /// <summary>
    /// Gives a reward to the player.
    /// </summary>
    public interface IRewardUtilizator
    {
        void Utilize(IReward reward);
    }
}
