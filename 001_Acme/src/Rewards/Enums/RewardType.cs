namespace Acme.Rewards.Enums
{
    /// <summary>
    /// The kind of a reward.
    /// </summary>
    public enum RewardType
    {
        Coins
    }
}
