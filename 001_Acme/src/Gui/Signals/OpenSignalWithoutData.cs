/*
 * Zenject signal with one parameterless listener that opens a window of type T. Listen replaces
 * any earlier listener, and Fire calls the listener only when one is set. LateDispose asserts it
 * runs only once, then drops the listener.
 */
using Acme.Gui.Interfaces;
using UnityEngine;
using Zenject;

namespace Acme.Gui.Signals 
{
    public class OpenSignal<T> : ISignal, ILateDisposable where T : IWindowManager {
        public delegate void Listener<TL>() where TL : IWindowManager;
        
        public int NumHandlers { get; private set; }

        public bool HasHandler { get; private set; }

        private Listener<T> _listener;
        private bool _hasDisposed;

        /// <summary>
        /// Only one handler is kept, so NumHandlers is always 0 or 1.
        /// </summary>
        public void Listen(Listener<T> listener) {
            _listener = listener;
            NumHandlers = 1;
            HasHandler = true;
        }

        public void Unlisten() {
            _listener = null;
            NumHandlers = 0;
            HasHandler = false;
        }

        void ILateDisposable.LateDispose() {
            ModestTree.Assert.That(!_hasDisposed, "Tried to dispose signal '{0}' twice", this.GetType().Name);
            _hasDisposed = true;
            _listener = null;
        }
        
        public void Fire() {
            if (_listener != null) {
                _listener();
            }
        }
    }
}
