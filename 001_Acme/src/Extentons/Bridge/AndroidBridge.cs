using UnityEngine;

namespace Extentons.Bridge
{
    /// <summary>
    /// Calls the methods of one Java object of the Android side.
    /// </summary>
    public class AndroidBridge : INativeBridge
    {
        private readonly AndroidJavaObject _object;

        public AndroidBridge(AndroidJavaObject javaObject)
        {
            _object = javaObject;
        }

        public void Invoke(string method, params object[] args)
        {
            _object.Call(method, args);
        }

        public T Invoke<T>(string method, params object[] args)
        {
            return _object.Call<T>(method, args);
        }

        /// <summary>
        /// The result of a getter with no arguments, e.g. Get&lt;AndroidJavaObject&gt;("GetAnalytics").
        /// </summary>
        public T Get<T>(string method)
        {
            return _object.Call<T>(method);
        }
    }
}
