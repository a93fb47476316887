namespace Acme.Rewards.Interfaces
{
    /// <summary>
    /// Marks a reward that IRewardMagic hands out and IRewardUtilizator gives to the player.
    /// </summary>
    public interface IReward
    {
    }
}
