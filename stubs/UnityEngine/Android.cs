// Stand-in for the Unity engine's Android Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy): every call goes to AndroidJavaObject.Device, the device stand-in (StandInDevice) when it is on; with none set, reaching Java throws, as calling Java off-device does. Written for this project.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    // Stand-in only: how a Java call reaches the device.
    public enum AndroidJavaCall
    {
        Construct, Call, CallStatic, Get, GetStatic, Set, SetStatic
    }

    // Stand-in only: the Java side as a test sees it. Handle answers each call; a member it does not know
    // should fail as a missing Java member does (Missing). Objects it hands back are made with Wrap.
    public abstract class AndroidJavaDevice
    {
        public abstract object Handle(AndroidJavaObject target, AndroidJavaCall kind, string member, Type returnType, object[] args);

        public static AndroidJavaObject Wrap(string className, object state = null) => new AndroidJavaObject(className, state);

        public static AndroidJavaException Missing(AndroidJavaObject target, string member)
        {
            return new AndroidJavaException("java.lang.NoSuchMethodError: no member '" + member + "' in class " + target.ClassName);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        // Stand-in only: the Java side; null, as on this desktop stand-in, means there is no device.
        // STANDIN_PLATFORM=Android starts with the device stand-in (StandInDevice).
        public static AndroidJavaDevice Device { get; set; } = StandInDevice.SettingOn ? new StandInDevice() : null;

        public AndroidJavaObject(string className, params object[] args) : this(className, (object)null)
        {
            Send(AndroidJavaCall.Construct, className, typeof(void), args);
        }

        internal AndroidJavaObject(string className, object state)
        {
            ClassName = className;
            State = state;
        }

        // Stand-in only: the Java class name, and what the device double keeps for this object.
        public string ClassName { get; private set; }
        public object State { get; set; }

        private object Send(AndroidJavaCall kind, string member, Type returnType, object[] args)
        {
            AndroidJavaDevice device = Device;
            if (device == null)
            {
                throw new AndroidJavaException("There is no Android device: '" + ClassName + "' cannot be reached from this desktop stand-in (a test may set AndroidJavaObject.Device).");
            }
            return device.Handle(this, kind, member, returnType, args ?? new object[0]);
        }

        private T Send<T>(AndroidJavaCall kind, string member, object[] args)
        {
            object value = Send(kind, member, typeof(T), args);
            return value == null ? default(T) : value is T t ? t : (T)Convert.ChangeType(value, typeof(T));
        }

        public void Call(string methodName, params object[] args) => Send(AndroidJavaCall.Call, methodName, typeof(void), args);
        public T Call<T>(string methodName, params object[] args) => Send<T>(AndroidJavaCall.Call, methodName, args);
        public void CallStatic(string methodName, params object[] args) => Send(AndroidJavaCall.CallStatic, methodName, typeof(void), args);
        public T CallStatic<T>(string methodName, params object[] args) => Send<T>(AndroidJavaCall.CallStatic, methodName, args);
        public T Get<T>(string fieldName) => Send<T>(AndroidJavaCall.Get, fieldName, null);
        public void Set<T>(string fieldName, T val) => Send(AndroidJavaCall.Set, fieldName, typeof(void), new object[] { val });
        public T GetStatic<T>(string fieldName) => Send<T>(AndroidJavaCall.GetStatic, fieldName, null);
        public void SetStatic<T>(string fieldName, T val) => Send(AndroidJavaCall.SetStatic, fieldName, typeof(void), new object[] { val });
        public IntPtr GetRawObject() => IntPtr.Zero;

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    // A C# object that Java calls back: Invoke finds the method of that name and arity by reflection.
    public class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;

        public AndroidJavaProxy(string javaInterface) => javaInterfaceName = javaInterface;

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            MethodInfo method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                throw new AndroidJavaException("No such proxy method: " + GetType().Name + "." + methodName + " with " + args.Length + " arguments");
            }
            try
            {
                return method.Invoke(this, args) as AndroidJavaObject;
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
        }
    }
}
