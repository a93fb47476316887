/*
 * Single-argument signal base that holds on to values fired before anyone listens. Fire delivers
 * to a snapshot of the current listeners, or queues the value when there are none. The next Listen
 * call replays the queue to that listener alone and clears it. On late disposal it warns about
 * values nobody received and listeners still attached.
 */
using System;
using System.Collections.Generic;
using ModestTree;
using ModestTree.Util;
using Zenject;
using Zenject.Internal;

using UnityEngine;

namespace Acme.Signals
{
    // This allows us to wait for signal subscribers to be added before firing
    public abstract class DeferredSignal<TDerived, TParam1> : ISignal, ILateDisposable
        where TDerived : DeferredSignal<TDerived, TParam1>
    {
        readonly List<Action<TParam1>> _listeners = new List<Action<TParam1>>();
        /// <summary>
        /// Values fired while there were no listeners, kept in firing order.
        /// </summary>
        readonly List<TParam1> _awaits = new List<TParam1>();

        bool _hasDisposed;

        public int NumHandlers
        {
            get
            {
                return _listeners.Count;
            }
        }

        public bool HasHandler
        {
            get 
            {
                return _listeners.Count > 0;
            }
        }

        public void Listen(Action<TParam1> listener)
        {
            // Adding the same delegate twice fails the assert.
            Assert.That(!_listeners.Contains(listener),
                "Tried to add method '{0}' to signal '{1}' but it has already been added", listener.ToDebugString(), GetType().Name);

            // Notify all awaits to invovker
            if(_awaits.Count > 0)
            {
                // Example: Fire(1) and Fire(2) with no listeners, then Listen(A), calls A(1) and
                // A(2). A later Listen(B) receives neither, since the queue is cleared here.
                for(int i = 0, size = _awaits.Count; i < size; i++)
                {
                    listener.Invoke(_awaits[i]);
                }
                _awaits.Clear();
            }

            _listeners.Add(listener);
        }

        public void Unlisten(Action<TParam1> listener)
        {
            // Removing a delegate that was never added fails the assert.
            Assert.That(_listeners.Remove(listener),
                "Tried to remove method '{0}' from signal '{1}' without adding it first", listener.ToDebugString(), GetType().Name);
        }

        public void Fire(TParam1 p1)
        {
            if(_listeners.Count == 0)
            {
                _awaits.Add(p1);
            }
            else
            {
                // Iterating a copy lets a listener add or remove listeners during dispatch; such
                // changes apply from the next Fire.
                foreach (var listener in _listeners.ToArray())
                    listener(p1);
            }
        }

        /// <summary>
        /// Returning the derived type lets signal += handler assign back the same instance with its
        /// concrete type.
        /// </summary>
        public static TDerived operator + (DeferredSignal<TDerived, TParam1> signal, Action<TParam1> listener)
        {
            signal.Listen(listener);
            return (TDerived)signal;
        }

        public static TDerived operator - (DeferredSignal<TDerived, TParam1> signal, Action<TParam1> listener)
        {
            signal.Unlisten(listener);
            return (TDerived)signal;
        }

        void ILateDisposable.LateDispose()
        {
            // A second LateDispose fails the assert.
            Assert.That(!_hasDisposed, "Tried to dispose signal '{0}' twice", this.GetType().Name);
            _hasDisposed = true;

            // now try to catch errors
            // 1. check for awaits (means NO handler exists)
            Assert.Warn( _awaits.IsEmpty(), () => "NO listners added at all");

            // 2. check for listeners
            Assert.Warn(_listeners.IsEmpty(),
                () => "Found {0} methods still added to signal '{1}'.  Methods: {2}".Fmt(
                _listeners.Count, GetType().Name, "Undefined"));
        }

        #region ISignal implementation
        public void Fire()
        {
            // The parameterless ISignal.Fire cannot supply a value, so it always throws.
            throw new NotSupportedException("Use Fire with a parameter");
        }
        #endregion
    }
}
