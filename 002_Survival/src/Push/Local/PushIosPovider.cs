/*
 * Implements the push provider interface with empty bodies, so sends and cancels have no effect.
 * The constructor calls the empty Initialize.
 */
namespace Push.Local
{
    public class PushIosPovider: IPushProvider
    {

        public PushIosPovider() => Initialize();

        public void SendPush(int id, string title, string message, long startDelay, long repeatDelay, int repeatCount)
        {
        }

        public void CancelPush(int id)
        {
        }

        public void CancelAllPush()
        {
        }

        public void Initialize()
        {
        }
    }
}
