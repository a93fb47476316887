/*
 * Holds OnTimeFetched, a Zenject signal carrying whether a time fetch succeeded and the timestamp
 * it produced.
 */
using Zenject;

namespace Acme.Timestamps
{
    public class Signals
    {
        public class OnTimeFetched : Signal<bool, long, OnTimeFetched> { }
    }
}
