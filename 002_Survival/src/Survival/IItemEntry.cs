namespace Survival
{
    /// <summary>
    /// One item of a loot entry: its uid, a rolled count and whether it is special.
    /// </summary>
    public interface IItemEntry
    {
        string Uid { get; }
        int Count { get; }
        bool Special { get; }
    }
}
