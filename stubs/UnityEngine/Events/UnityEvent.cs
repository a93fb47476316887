// Stand-in for the Unity engine's UnityEvent and UnityAction (runtime listeners; persistent ones are not kept), written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum UnityEventCallState
    {
        Off = 0,
        EditorAndRuntime = 1,
        RuntimeOnly = 2
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> _listeners;

        internal List<Delegate> Listeners => _listeners ?? (_listeners = new List<Delegate>());

        protected void AddDelegate(Delegate d)
        {
            if (d != null)
            {
                Listeners.Add(d);
            }
        }

        /// <summary>
        /// Removes only the last matching listener, so one added twice must be removed twice, while
        /// Unity removes every match.
        /// </summary>
        protected void RemoveDelegate(Delegate d)
        {
            int i = Listeners.FindLastIndex(x => Equals(x, d));
            if (i >= 0)
            {
                Listeners.RemoveAt(i);
            }
        }

        public void RemoveAllListeners() => Listeners.Clear();

        public int GetPersistentEventCount() => 0;

        public string GetPersistentMethodName(int index) => string.Empty;

        public void SetPersistentListenerState(int index, UnityEventCallState state)
        {
        }

        // Listeners added or removed while the event runs take effect at the next Invoke, as in the engine.
        protected void InvokeAll(Action<Delegate> call)
        {
            foreach (Delegate d in Listeners.ToArray())
            {
                call(d);
            }
        }

        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);

        public void RemoveListener(UnityAction call) => RemoveDelegate(call);

        public void Invoke() => InvokeAll(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);

        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);

        public void Invoke(T0 arg0) => InvokeAll(d => ((UnityAction<T0>)d)(arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddDelegate(call);

        public void RemoveListener(UnityAction<T0, T1> call) => RemoveDelegate(call);

        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(d => ((UnityAction<T0, T1>)d)(arg0, arg1));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddDelegate(call);

        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveDelegate(call);

        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(d => ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2));
    }
}
