/*
 * Turns push requests into the provider's single SendPush form and passes cancels straight
 * through. The provider is the Android one, built here with the two tap callbacks.
 */
using System;

namespace Push.Local
{
    public class LocalPushController : IPushController {
        private readonly IPushProvider _provider;

        public LocalPushController(Action<int> onLocal, Action<string> onFirebase) {
            _provider = new PushAndroidProvider(onLocal, onFirebase);
        }

        public void SendPush(int id, string title, string message, long delay) {
            // A repeat delay of 0 with a count of 1 makes the Android provider take its one-shot
            // StartPush path.
            _provider.SendPush(id, title, message, delay, 0, 1);
        }

        public void SendRepeatPush(int id, string title, string message, long startDelay, long repeatDelay, int repeatCount) 
            => _provider.SendPush(id, title, message, startDelay, repeatDelay, repeatCount);

        public void SendPushInHour(int id, string title, string message, int hour) {
            // Seconds until the given hour on the clock. At 14:30:15 with hour 20 this gives
            // 6*3600 - 1800 - 15 = 19785.
            var delay = (hour - DateTime.Now.Hour) * 60 * 60 - DateTime.Now.Minute * 60 - DateTime.Now.Second;
            // An hour already passed today moves to tomorrow. Hour 9 at 14:30:15 gives -19815, and
            // adding 86400 makes 66585.
            if (delay < 0) delay += 24 * 60 * 60;
            _provider.SendPush(id, title, message, delay, 0, 1);
        }

        public void CancelPush(int id) => _provider.CancelPush(id);

        public void CancelAllPush() => _provider.CancelAllPush();
    }
}
