using System;

namespace Statistics
{
    /// <summary>
    /// A statistics key's running sum and the number of times it was added to.
    /// </summary>
    [Serializable]
    public class StatisticsEntry
    {
        public float Total;
        public int Count;
    }
}
