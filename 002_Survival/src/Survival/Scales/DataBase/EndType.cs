namespace Survival.Scales.DataBase
{
    /// <summary>
    /// How an effect ends; only signal is handled.
    /// </summary>
    public enum EndType
    {
        signal,
        time
    }
}
