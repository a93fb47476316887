using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Tests
{
    /// <summary>
    /// The Java side of an Android device as the game's bridges reach it: the activity's proxy
    /// hands out named objects, every call is recorded as "object.member(args)", and answers come
    /// from Answers by member name.
    /// </summary>
    public sealed class FakeDevice : AndroidJavaDevice
    {
        public readonly List<string> Calls = new List<string>();
        public readonly Dictionary<string, Func<object>> Answers = new Dictionary<string, Func<object>>();

        public static FakeDevice Plug()
        {
            var device = new FakeDevice();
            AndroidJavaObject.Device = device;
            Application.platform = RuntimePlatform.Android;
            return device;
        }

        public override object Handle(AndroidJavaObject target, AndroidJavaCall kind, string member, Type returnType, object[] args)
        {
            Calls.Add(target.ClassName + "." + member + "(" + string.Join(",", args ?? new object[0]) + ")");
            if (Answers.TryGetValue(member, out var answer))
            {
                return answer();
            }

            return returnType == typeof(AndroidJavaObject) ? Wrap(member) : null;
        }
    }
}
