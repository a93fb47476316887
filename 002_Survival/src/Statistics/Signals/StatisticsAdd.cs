using Zenject;

namespace Statistics.Signals
{
    /// <summary>
    /// Adds a value to the statistics entry of the key.
    /// </summary>
    public class StatisticsAdd : Signal<string, float, StatisticsAdd>
    {
    }
}
