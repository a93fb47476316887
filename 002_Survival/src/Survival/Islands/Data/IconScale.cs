namespace Survival.Islands.Data
{
    /// <summary>
    /// Size of an island's marker icon.
    /// </summary>
    public enum IconScale
    {
        Normal,
        Large
    }
}
