namespace Survival.Scales.Interfaces
{
    /// <summary>
    /// A running effect that ends on one of its signals.
    /// </summary>
    public interface IEffect
    {
        string UidHead { get; }
        bool CheckToEnd(string signal);
        void Deactivate();
    }
}
