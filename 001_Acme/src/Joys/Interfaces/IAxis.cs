namespace Acme.Joys.Interfaces
{
    /// <summary>
    /// One input axis: set by the controls, read by the player.
    /// </summary>
    public interface IAxis
    {
        float Value { get; }
        void Set(float value);
    }
}
