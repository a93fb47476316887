// Stand-in for the Unity engine's message dispatch (Awake, Start, Update ... found by reflection, cached per type), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Internal
{
    internal enum Message
    {
        Awake,
        OnEnable,
        Start,
        FixedUpdate,
        Update,
        LateUpdate,
        OnDisable,
        OnDestroy,
        OnApplicationPause,
        OnApplicationFocus,
        OnApplicationQuit,
        Count
    }

    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, MethodInfo[]> _cache = new Dictionary<Type, MethodInfo[]>();
        private static readonly Dictionary<Type, int> _orders = new Dictionary<Type, int>();

        public static MethodInfo Find(Type type, Message message)
        {
            MethodInfo[] methods;
            if (!_cache.TryGetValue(type, out methods))
            {
                methods = new MethodInfo[(int)Message.Count];
                for (int i = 0; i < methods.Length; i++)
                {
                    Message m = (Message)i;
                    bool takesBool = m == Message.OnApplicationPause || m == Message.OnApplicationFocus;
                    methods[i] = FindMethod(type, m.ToString(), takesBool ? typeof(bool) : null);
                }
                _cache[type] = methods;
            }
            return methods[(int)message];
        }

        private static MethodInfo FindMethod(Type type, string name, Type argument)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(Flags))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length == 0 || (argument != null && ps.Length == 1 && ps[0].ParameterType == argument))
                    {
                        return mi;
                    }
                }
            }
            return null;
        }


        public static int ExecutionOrder(Type type)
        {
            int order;
            if (!_orders.TryGetValue(type, out order))
            {
                DefaultExecutionOrder attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
                order = attr != null ? attr.order : 0;
                _orders[type] = order;
            }
            return order;
        }

        // Sends a message; exceptions are logged as the engine does and the caller goes on.
        public static void Send(Object target, Message message, object argument = null)
        {
            MethodInfo mi = Find(target.GetType(), message);
            if (mi != null)
            {
                Call(target, mi, argument);
            }
        }

        private static void Call(Object target, MethodInfo mi, object argument)
        {
            object result;
            try
            {
                result = mi.Invoke(target, mi.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return;
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return;
            }
            // Any message that returns an enumerator is started as a coroutine here. Unity does
            // this for Start, but answers a coroutine Awake or Update with a script error instead.
            if (result is IEnumerator routine && target is MonoBehaviour mb && mb.isActiveAndEnabled)
            {
                mb.StartCoroutine(routine);
            }
        }

        private static MethodInfo FindByName(Type type, string name, object value)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(Flags))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))))
                    {
                        return mi;
                    }
                }
            }
            return null;
        }

        // SendMessage, Invoke: a method by name, with no argument or one.
        public static bool SendByName(MonoBehaviour target, string name, object value)
        {
            MethodInfo mi = FindByName(target.GetType(), name, value);
            if (mi == null)
            {
                return false;
            }
            Call(target, mi, value);
            return true;
        }

        public static IEnumerator CallForEnumerator(MonoBehaviour target, string name, object value)
        {
            MethodInfo mi = FindByName(target.GetType(), name, value);
            if (mi == null || !typeof(IEnumerator).IsAssignableFrom(mi.ReturnType))
            {
                return null;
            }
            try
            {
                return (IEnumerator)mi.Invoke(target, mi.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
        }
    }
}
