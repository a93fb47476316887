namespace Push.Local
{
    /// <summary>
    /// The platform side of local pushes.
    /// </summary>
    public interface IPushProvider
    {
        void SendPush(int id, string title, string message, long startDelay, long repeatDelay, int repeatCount);
        void CancelPush(int id);
        void CancelAllPush();
    }
}
