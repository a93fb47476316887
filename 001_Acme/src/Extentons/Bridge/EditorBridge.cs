using UnityEngine;

namespace Extentons.Bridge
{
    /// <summary>
    /// The bridge where no device is attached: each call is logged and returns the type's default.
    /// </summary>
    public class EditorBridge : INativeBridge
    {
        public void Invoke(string method, params object[] args)
        {
            Debug.Log("[EditorBridge] " + method + "(" + string.Join(", ", args) + ")");
        }

        public T Invoke<T>(string method, params object[] args)
        {
            Invoke(method, args);
            return default(T);
        }
    }
}
