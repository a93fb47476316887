using System;

namespace Observer.Interfaces
{
    /// <summary>
    /// A named shared value that can be read and watched.
    /// </summary>
    public interface IObserverLite<T>
    {
        T Value { get; }

        /// <summary>Raised with the new value whenever it changes.</summary>
        event Action<T> Update;
    }
}
