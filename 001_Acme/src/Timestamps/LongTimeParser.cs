/*
 * Parses a whole-number timestamp string. On failure Timestamp becomes -1 and Parse returns false,
 * so no earlier value survives a failed parse.
 */
namespace Acme.Timestamps
{
    public class LongTimeParser : ITimestampParser
    {
        public long Timestamp { get; private set; }

        public bool Parse(string timestamp)
        {
            long value;
            if (long.TryParse(timestamp, out value))
            {
                Timestamp = value;
                return true;
            }
            Timestamp = -1L;
            return false;
        }
    }
}
