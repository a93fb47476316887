namespace Acme.Timestamps
{
    /// <summary>
    /// Reads a timestamp from the time server's answer.
    /// </summary>
    public interface ITimestampParser
    {
        long Timestamp { get; }
        bool Parse(string timestamp);
    }
}
