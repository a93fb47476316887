/*
 * A signal carrying a TX value for window type T that holds at most one listener. Listen stores a
 * delegate, replacing any earlier one. Fire calls the delegate if one is set. Unlisten and
 * LateDispose drop it. NumHandlers and HasHandler are set only by Listen and Unlisten.
 */
using ModestTree;
using Zenject;
using Acme.Gui.Interfaces;

namespace Acme.Gui.Signals
{
    public class OpenSignal<T, TX> : ISignal<TX>, ISignalBase, ILateDisposable where T : IWindowManager, IOpen<TX>
    {
        private Listener<T, TX> _listener;

        private bool _hasDisposed;

        public void Listen(Listener<T, TX> listener)
        {
            _listener = listener;
            this.NumHandlers = 1;
            this.HasHandler = true;
        }

        public void Unlisten()
        {
            _listener = null;
            this.NumHandlers = 0;
            this.HasHandler = false;
        }

        void ILateDisposable.LateDispose()
        {
            // LateDispose may run only once; a second call fails this assertion.
            Assert.That(!_hasDisposed, "Tried to dispose signal '{0}' twice", this.GetType().Name);
            _hasDisposed = true;
            _listener = null;
        }

        public void Fire(TX value)
        {
            // Firing with no listener does nothing.
            if (_listener != null)
                _listener(value);
        }

        public delegate void Listener<TL, TY>(TX value) where TL : IWindowManager, IOpen<TX>;

        public int NumHandlers { get; private set; }

        public bool HasHandler { get; private set; }
    }
}
