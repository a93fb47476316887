namespace Acme.Interfaces
{
    /// <summary>
    /// Trusted (server) time in seconds, refreshed on request.
    /// </summary>
    public interface ITimestamp
    {
        bool IsValid { get; }
        long Timestamp { get; }
        void Refresh();
        void Refresh(float delay);
    }
}
