using Zenject;

namespace Statistics.Signals
{
    /// <summary>
    /// Fired by StatisticsManager after an entry changed, with the key and its new total.
    /// </summary>
    public class StatisticsHappened : Signal<string, int, StatisticsHappened>
    {
    }
}
