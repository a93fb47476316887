namespace Extentons.Bridge
{
    /// <summary>
    /// Calls into a native (Java) object of the device.
    /// </summary>
    public interface INativeBridge
    {
        void Invoke(string method, params object[] args);
        T Invoke<T>(string method, params object[] args);
    }
}
