/*
 * Builds local pushes and hands them to the controller. The title is the app's product name, and
 * the text is a localized "LocalPush" entry picked by index, usually at random. Settings set an
 * inclusive prime-time window of whole hours. The in-hour and once-a-day pushes are scheduled only
 * when the current hour lies inside that window.
 */
using Acme.Localization.Controllers;
using System;
using UnityEngine;

namespace Push.Local
{
    public class LocalPushManager {
        private readonly LocalPushController _controller;
        private readonly LocalizationManager _localizationManager;
        private readonly Settings _settings;

        public LocalPushManager(Settings settings, LocalPushController controller, LocalizationManager localizationManager) {
            _controller = controller;
            _localizationManager = localizationManager;
            _settings = settings;
        }

        public void CreatePushByIndex(int id, int pushIndex, long delay) {
            // Cancelling first means a new push with an id already in use replaces the old one.
            _controller.CancelPush(id);
            _controller.SendPush(id, Application.productName, _localizationManager.Get("LocalPush", pushIndex.ToString()), delay);
        }

        public void CreateRandomPush(int id, long delay) {
            // Next(PushCount) picks from 0 to PushCount-1. A PushCount of 0 always picks 0, and a
            // negative count throws.
            var localPushIndex = new System.Random().Next(_settings.PushCount);
            CreatePushByIndex(id, localPushIndex, delay);
        }

        public void CreateRandomPushInHour(int id, int hour) {
            // The window is checked against the current hour, not the target hour.
            if (CheckPrimeTimeInHour()) {
                var localPushIndex = new System.Random().Next(_settings.PushCount);
                _controller.SendPushInHour(id, Application.productName, _localizationManager.Get("LocalPush", localPushIndex.ToString()), hour);
            }
        }

        public void SendPushOnceDay() {
            if (!CheckPrimeTimeInHour()) return;
            var localPushIndex = new System.Random().Next(_settings.PushCount);
            Debug.Log("[Raft] create push " + localPushIndex);
            // Uses id 500 with a delay of 86400 seconds, one day, so the push fires at this clock
            // time tomorrow. Calling this again replaces that push.
            CreatePushByIndex(500, localPushIndex, 24 * 60 * 60);
        }

        public void CancelPush(int id) => _controller.CancelPush(id);

        public void CancelAllPush() => _controller.CancelAllPush();

        private bool CheckPrimeTime(long delay) {
            var dt = DateTime.Now.AddMinutes(delay);
            return dt.Hour <= _settings.MaxHour && dt.Hour >= _settings.MinHour;
        }

        private bool CheckPrimeTimeInHour() {
            var now = DateTime.Now.Hour;
            // Both ends are inclusive. With MinHour 10 and MaxHour 21, 21:59 passes and 22:00 does
            // not.
            return now <= _settings.MaxHour && now >= _settings.MinHour;
        }

        /// <summary>
        /// Values edited in the inspector. MinHour and MaxHour bound prime time as whole hours from
        /// 0 to 23.
        /// </summary>
        [Serializable]
        public class Settings {
            [Header("Прайм-тайм")] [SerializeField]
            public int MaxHour;

            [SerializeField] public int MinHour;
            [Header("Количество случайных пушей")] [SerializeField]
            public int PushCount;
            [Header("Индекс пуша для путешествия на остров")] [SerializeField]
            public int JourneyPushIndex;
        }
    }
}
