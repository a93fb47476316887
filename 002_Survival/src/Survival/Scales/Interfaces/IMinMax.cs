namespace Survival.Scales.Interfaces
{
    /// <summary>
    /// A named range.
    /// </summary>
    public interface IMinMax
    {
        string Name { get; }
        int Min { get; }
        int Max { get; }
    }
}
