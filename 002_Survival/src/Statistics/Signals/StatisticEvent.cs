using Zenject;

namespace Statistics.Signals
{
    /// <summary>
    /// A named statistics event.
    /// </summary>
    public class StatisticEvent : Signal<string, StatisticEvent>
    {
    }
}
