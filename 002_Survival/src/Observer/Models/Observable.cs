using System;
using System.Collections.Generic;
using Observer.Interfaces;

namespace Observer.Models
{
    /// <summary>
    /// A shared value whose owner writes it; watchers hear every change.
    /// </summary>
    public class Observable<T> : IObserverLite<T>
    {
        private T _value;

        public event Action<T> Update;

        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                {
                    return;
                }

                _value = value;
                Update?.Invoke(value);
            }
        }
    }
}
