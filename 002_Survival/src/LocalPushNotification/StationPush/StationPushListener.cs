using Inventory;
using Push.Local;
using UnityEngine;
using Zenject;

namespace LocalPushNotification.StationPush
{
    /// <summary>
    /// When the game goes to the background, schedules the daily push and, while a trip is under
    /// way, a push for its arrival; coming back cancels the arrival push.
    /// </summary>
    public class StationPushListener : MonoBehaviour
    {
        private const int JourneyPushId = 501;

        [Inject(Optional = true)] private LocalPushManager _pushManager;
        [Inject(Optional = true)] private LocalPushManager.Settings _settings;
        [Inject(Optional = true)] private JourneyManager _journeyManager;

        private void OnApplicationPause(bool paused)
        {
            if (_pushManager == null)
                return;

            _pushManager.CancelPush(JourneyPushId);
            if (!paused)
                return;

            var remaining = _journeyManager != null ? _journeyManager.GetTripRemainingTime() : 0;
            if (remaining > 0 && _settings != null)
                _pushManager.CreatePushByIndex(JourneyPushId, _settings.JourneyPushIndex, remaining);
            _pushManager.SendPushOnceDay();
        }
    }
}
