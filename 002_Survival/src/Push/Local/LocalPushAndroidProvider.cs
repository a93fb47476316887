/*
 * Schedules and cancels local pushes by sending named calls and their arguments to a native
 * bridge. The enum-id overloads cast the id to int and otherwise match the int overloads. Argument
 * order differs by call: StartPush takes id, delay, title, message, while StartPushInTime takes
 * id, hour, title, message.
 */
using Extentons.Bridge;

namespace Push.Local
{
    public class LocalPushAndroidProvider : ILocalPush {
        /// <summary>
        /// Number of ids above 100 that CancelAllPush stops.
        /// </summary>
        private const int ID_COUNT = 25;
        private readonly INativeBridge _bridge;

        public LocalPushAndroidProvider() => _bridge = new EditorBridge();

        public void SendPush(LocalPushIDs id, string title, string message, long delay) =>
            _bridge.Invoke("StartPush", (int) id, delay, title, message);

        public void SendPush(int id, string title, string message, long delay) =>
            _bridge.Invoke("StartPush", id, delay, title, message);

        public void SendRepeatPush(LocalPushIDs id, string title, string message, long startDelay, long repeatDelay) =>
            _bridge.Invoke("StartRepeatPush", (int) id, startDelay, repeatDelay, title, message);

        public void SendPushInHour(LocalPushIDs id, string title, string message, int hour) =>
            _bridge.Invoke("StartPushInTime", (int) id, hour, title, message);

        public void CancelPush(LocalPushIDs id) => _bridge.Invoke("StopPush", (int) id);

        public void CancelPush(int id) => _bridge.Invoke("StopPush", id);

        public void CancelAllPush() {
            // The bound is inclusive, so 26 ids are stopped, 100 through 125. Pushes with other
            // ids stay scheduled.
            for (var i = 100; i <= 100 + ID_COUNT; i++) {
                _bridge.Invoke("StopPush", i);
            }
        }
    }
}
