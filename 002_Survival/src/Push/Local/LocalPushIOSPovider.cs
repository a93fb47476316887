/*
 * Implements the local push interface with empty bodies, so every schedule and cancel call does
 * nothing. The int-id SendPush forwards to the enum overload with LocalPushIDs.None, and the
 * constructor calls the empty Initialize.
 */
namespace Push.Local
{
    public class LocalPushIOSPovider : ILocalPush {
        public LocalPushIOSPovider() => Initialize();

        public void SendPush(LocalPushIDs id, string title, string message, long delay) {
        }

        public void SendPush(int id, string title, string message, long delay) => SendPush(LocalPushIDs.None, title, message, delay);

        public void SendRepeatPush(LocalPushIDs id, string title, string message, long startDelay, long repeatDelay) {
        }
        
        public void SendPushInHour(LocalPushIDs id, string title, string message, int hour) {
           
        }

        public void CancelPush(LocalPushIDs id) {
        }

        public void CancelPush(int id) {
        }

        public void CancelAllPush() {
        }

        public void Initialize() {
        }
    }
}
