using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Acme.Timestamps
{
    /// <summary>
    /// Runs coroutines outside a MonoBehaviour, one step per Tick. A yielded IEnumerator runs to
    /// its end before the one that yielded it goes on; a yielded request or other custom yield
    /// instruction is waited for.
    /// </summary>
    public class AsyncProcessor
    {
        private readonly List<Stack<IEnumerator>> _processes = new List<Stack<IEnumerator>>();

        public bool IsRunning
        {
            get { return _processes.Count > 0; }
        }

        public void Process(IEnumerator routine)
        {
            var stack = new Stack<IEnumerator>();
            stack.Push(routine);
            _processes.Add(stack);
        }

        public void Tick()
        {
            foreach (var process in _processes.ToArray())
            {
                if (Step(process))
                    continue;

                _processes.Remove(process);
            }
        }

        /// <summary>
        /// Advances a process by one step; false when it has ended.
        /// </summary>
        private static bool Step(Stack<IEnumerator> process)
        {
            while (process.Count > 0)
            {
                var top = process.Peek();
                var waiting = top.Current as CustomYieldInstruction;
                if (waiting != null && waiting.keepWaiting)
                    return true;

                if (!top.MoveNext())
                {
                    process.Pop();
                    continue;
                }

                var nested = top.Current as IEnumerator;
                if (nested != null && !(nested is CustomYieldInstruction))
                {
                    process.Push(nested);
                    continue;
                }

                return true;
            }

            return false;
        }
    }
}
