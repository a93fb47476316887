// Stand-in for ModestTree (Zenject's helper library): the extensions, written for this project from the calls in its code.
using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree.Util;

namespace ModestTree
{
    public static class LinqExtensions
    {
        /// <summary>Returns the key's value and removes the entry; throws when the key is absent.</summary>
        public static TValue GetValueAndRemove<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value = dictionary[key];
            dictionary.Remove(key);
            return value;
        }

        /// <summary>True when the sequence has no element (a string counts its characters); null throws.</summary>
        public static bool IsEmpty<T>(this IEnumerable<T> enumerable)
        {
            return !enumerable.Any();
        }

        /// <summary>Runs the action on each element in order.</summary>
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (var item in enumerable)
            {
                action(item);
            }
        }
    }

    public static class StringExtensions
    {
        /// <summary>string.Format with null shown as NULL and types by their readable names.</summary>
        public static string Fmt(this string format, params object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return format;
            }
            var shown = args.Select(a => a == null ? "NULL" : a is Type type ? type.PrettyName() : a).ToArray();
            return string.Format(format, shown);
        }
    }
}

namespace ModestTree.Util
{
    public static class MiscExtensions
    {
        /// <summary>Type.Method of the delegate's method; for a lambda, its delegate type and the type that wrote it.</summary>
        public static string ToDebugString(this Delegate action)
        {
            if (action == null)
            {
                return "NULL";
            }
            var method = action.Method;
            if (method.Name.Contains("<"))
            {
                var owner = method.DeclaringType;
                while (owner.DeclaringType != null && owner.Name.StartsWith("<"))
                {
                    owner = owner.DeclaringType;
                }
                return "anonymous " + action.GetType().PrettyName() + " in " + owner.PrettyName();
            }
            return method.DeclaringType.PrettyName() + "." + method.Name;
        }

        /// <summary>Type name with generic arguments written out, as in C#.</summary>
        public static string PrettyName(this Type type)
        {
            if (type == null)
            {
                return "NULL";
            }
            if (type.IsArray)
            {
                return type.GetElementType().PrettyName() + "[]";
            }
            if (!type.IsGenericType)
            {
                return type.Name;
            }
            string name = type.Name.Substring(0, type.Name.IndexOf('`'));
            return name + "<" + string.Join(", ", type.GetGenericArguments().Select(PrettyName)) + ">";
        }
    }
}
