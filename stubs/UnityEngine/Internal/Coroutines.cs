// Stand-in for the Unity engine's coroutine scheduler (yield null, WaitForSeconds, end of frame, nested routines, custom yields), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Internal
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();
        private static int _tick;

        private static readonly object NextFrame = new object();

        public static void Start(Coroutine c)
        {
            _running.Add(c);
            Advance(c);
        }

        public static void Reset()
        {
            foreach (Coroutine c in _running)
            {
                c.Stop();
            }
            _running.Clear();
        }

        // One pass: endOfFrame false resumes what waits for a frame, time, a condition or another routine;
        // true resumes what waits for WaitForEndOfFrame.
        public static void RunPhase(bool endOfFrame)
        {
            _tick++;
            int tick = _tick;
            foreach (Coroutine c in _running.ToArray())
            {
                if (c.Done)
                {
                    continue;
                }
                if (c.Owner._destroyed || c.Owner._gameObject == null || !c.Owner._gameObject.activeInHierarchy)
                {
                    c.Stop();
                    continue;
                }
                if (c.YieldFrame >= tick)
                {
                    continue;
                }
                if (Ready(c, endOfFrame))
                {
                    c.Waiting = null;
                    Advance(c);
                }
            }
            _running.RemoveAll(c => c.Done);
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.Waiting;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (c.FrameStarted >= Time.frameCount && !(w is Coroutine) && !(w is CustomYieldInstruction) && !(w is AsyncOperation))
            {
                return false;
            }
            switch (w)
            {
                case WaitForSeconds _:
                    return Time.time >= c.WaitUntil;
                case Coroutine other:
                    return other.Done;
                case CustomYieldInstruction custom:
                    return !KeepWaiting(c, custom);
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        private static bool KeepWaiting(Coroutine c, CustomYieldInstruction custom)
        {
            try
            {
                return custom.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogException(e, c.Owner);
                c.Stop();
                return true;
            }
        }

        private static void Advance(Coroutine c)
        {
            while (!c.Done && c.Stack.Count > 0)
            {
                IEnumerator top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.Owner);
                    Finish(c);
                    return;
                }
                if (c.Done)
                {
                    return;
                }
                if (!moved)
                {
                    c.Stack.Pop();
                    continue;
                }
                object y = top.Current;
                c.YieldFrame = _tick;
                c.FrameStarted = Time.frameCount;
                switch (y)
                {
                    case WaitForSeconds wait:
                        c.WaitUntil = Time.time + wait.Seconds;
                        c.Waiting = wait;
                        return;
                    case WaitForEndOfFrame eof:
                        c.Waiting = eof;
                        return;
                    case Coroutine other:
                        if (other.Done)
                        {
                            continue;
                        }
                        c.Waiting = other;
                        return;
                    case CustomYieldInstruction custom:
                        if (!KeepWaiting(c, custom))
                        {
                            continue;
                        }
                        c.Waiting = custom;
                        return;
                    case AsyncOperation op:
                        if (op.isDone)
                        {
                            continue;
                        }
                        c.Waiting = op;
                        return;
                    case IEnumerator nested:
                        c.Stack.Push(nested);
                        continue;
                    default:
                        c.Waiting = NextFrame;
                        return;
                }
            }
            Finish(c);
        }

        // A routine waiting for this one goes on in the same frame, as in the engine.
        private static void Finish(Coroutine c)
        {
            c.Stop();
            c.Owner._coroutines.Remove(c);
            foreach (Coroutine waiter in _running.ToArray())
            {
                if (!waiter.Done && ReferenceEquals(waiter.Waiting, c))
                {
                    waiter.Waiting = null;
                    Advance(waiter);
                }
            }
        }
    }
}
