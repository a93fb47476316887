namespace Acme.Interfaces
{
    /// <summary>
    /// An on-screen stick or touchpad whose listeners can be dropped.
    /// </summary>
    public interface IJoypad
    {
        void Unlisten();
    }
}
