using Zenject;

namespace Statistics.Signals
{
    /// <summary>
    /// Counts one occurrence of the key.
    /// </summary>
    public class StatisticsInc : Signal<string, StatisticsInc>
    {
    }
}
