// Stand-in for the Unity engine's AsyncOperation (scene loads, web requests), completed on the frame driver, written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private static readonly List<AsyncOperation> _watched = new List<AsyncOperation>();
        private Action<AsyncOperation> _completed;
        private bool _done;
        private bool _completedRaised;

        public AsyncOperation() => allowSceneActivation = true;

        public virtual bool isDone => _done;

        public virtual float progress { get; internal set; }

        /// <summary>
        /// Here priority is only stored and orders nothing, whereas Unity uses it to order queued
        /// asynchronous operations.
        /// </summary>
        public int priority { get; set; }

        public bool allowSceneActivation { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (_completedRaised)
                {
                    value?.Invoke(this);
                    return;
                }
                _completed += value;
            }
            remove { _completed -= value; }
        }

        internal void Complete()
        {
            _done = true;
            progress = 1f;
            RaiseCompleted();
        }

        // Operations finished by another thread raise completed on the frame driver.
        internal void Watch()
        {
            lock (_watched)
            {
                _watched.Add(this);
            }
        }

        internal void RaiseCompleted()
        {
            if (_completedRaised)
            {
                return;
            }
            _completedRaised = true;
            Action<AsyncOperation> handlers = _completed;
            _completed = null;
            if (handlers == null)
            {
                return;
            }
            foreach (Action<AsyncOperation> h in handlers.GetInvocationList())
            {
                try
                {
                    h(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void PollAll()
        {
            AsyncOperation[] ops;
            lock (_watched)
            {
                ops = _watched.ToArray();
            }
            foreach (AsyncOperation op in ops)
            {
                if (op.isDone)
                {
                    lock (_watched)
                    {
                        _watched.Remove(op);
                    }
                    op.RaiseCompleted();
                }
            }
        }

        internal static void ResetAll()
        {
            lock (_watched)
            {
                _watched.Clear();
            }
        }
    }
}
