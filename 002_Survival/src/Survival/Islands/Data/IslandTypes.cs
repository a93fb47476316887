namespace Survival.Islands.Data
{
    /// <summary>
    /// Kind of island; the name is the island's key in the "Islands" localization domain.
    /// </summary>
    public enum IslandTypes
    {
        Shoal,
        Small,
        Medium,
        Large
    }
}
