namespace Survival.GlobalMap.Data
{
    /// <summary>
    /// Where the player is on the world map: standing at an anchor, sailing to one, or on an island.
    /// </summary>
    public enum Position
    {
        Anchor,
        ToAnchor,
        Island
    }
}
