// Stand-in for ModestTree (Zenject's helper library): Assert, written for this project from the calls in its code.
using System;
using UnityEngine;
using Zenject;

namespace ModestTree
{
    /// <summary>Checks that throw ZenjectException when they fail; Warn only logs a warning.</summary>
    public static class Assert
    {
        public static void That(bool condition)
        {
            if (!condition)
            {
                throw CreateException("Assert hit!");
            }
        }

        public static void That(bool condition, string message, params object[] args)
        {
            if (!condition)
            {
                throw CreateException("Assert hit! " + message.Fmt(args));
            }
        }

        public static void Warn(bool condition, Func<string> message)
        {
            if (!condition)
            {
                Debug.LogWarning("Warning: " + message());
            }
        }

        public static ZenjectException CreateException(string message, params object[] args)
        {
            return new ZenjectException(message.Fmt(args));
        }
    }
}
