using System.Collections.Generic;
using Observer.Interfaces;
using Observer.Models;

namespace Observer
{
    /// <summary>
    /// Shared values by name ("WorldTime", "PlayerPosition", "QuestStartUid", ...); the first
    /// request of a name creates its value, so watchers and owners may come in any order.
    /// </summary>
    public class ObserverManager
    {
        private readonly Dictionary<string, object> _observers = new Dictionary<string, object>();

        /// <summary>
        /// The value under this name; asking for one name with two types throws.
        /// </summary>
        public IObserverLite<T> GetObserver<T>(string name)
        {
            if (!_observers.TryGetValue(name, out var observer))
            {
                observer = new Observable<T>();
                _observers.Add(name, observer);
            }

            return (Observable<T>) observer;
        }
    }
}
