/*
 * Each game moment has a method that sends one fixed event name through AnalyticsManager, with no
 * data, one string, or a dictionary of fields. Zenject calls Initialize to subscribe to
 * PushManager's static open events and Dispose to unsubscribe. Because those events are static,
 * skipping Dispose would keep this instance referenced and still sending.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Push.Local;
using Zenject;

namespace Adrvertise
{
    /// <summary>
    /// The game's named analytics events, sent through AnalyticsManager; a tapped push that opened
    /// the game is one of them.
    /// </summary>
    public class AnalyticsRaft : IInitializable, IDisposable
    {
        private readonly AnalyticsManager _analytics;

        public AnalyticsRaft(AnalyticsManager analytics)
        {
            _analytics = analytics;
        }

        public void OnTutorialEvent(string step) => _analytics.Event("tutorial", step);

        /// <summary>
        /// Sends the level as an int field next to the building name, not as one joined string.
        /// </summary>
        public void OnBuildingUpgrade(string building, int level) =>
            _analytics.Event("building.upgrade", new Dictionary<string, object> {{"building", building}, {"level", level}});

        public void OnDeathInTutorial() => _analytics.Event("tutorial.death");

        /// <summary>
        /// The way of speeding up goes as the event's single string value.
        /// </summary>
        public void OnIslandSpeedup(string way) => _analytics.Event("island.speedup", way);

        public void OnIslandComplete() => _analytics.Event("island.complete");

        public void PhotoOpen() => _analytics.Event("photo.open");

        public void PhotoCreate() => _analytics.Event("photo.create");

        public void PhotoDownload() => _analytics.Event("photo.download");

        public void PhotoShare() => _analytics.Event("photo.share");

        public void SharkAwayOfRaft() => _analytics.Event("shark.away");

        public void SharkRaftAttack() => _analytics.Event("shark.raft.attack");

        public void SharkKilled() => _analytics.Event("shark.killed");

        public void SharkDestructPieceOfRaft() => _analytics.Event("shark.raft.destruct");

        public void ShowVideo() => _analytics.Event("ad.video.show");

        public void SendAdvertiseIsReady() => _analytics.Event("ad.video.ready");

        public void SplashScreenStart() => _analytics.Event("splash.start");

        public void PlayerInGameRetention() => _analytics.Event("player.retention");

        public void Initialize()
        {
            // Both handlers must be removed in Dispose, in the same pairing.
            PushManager.OnLocalOpened += OnLocalPushOpened;
            PushManager.OnFirebaseOpened += OnFirebasePushOpened;
        }

        public void Dispose()
        {
            PushManager.OnLocalOpened -= OnLocalPushOpened;
            PushManager.OnFirebaseOpened -= OnFirebasePushOpened;
        }

        /// <summary>
        /// The local push id is turned into text so it uses the same one-string form as the other
        /// events.
        /// </summary>
        private void OnLocalPushOpened(int id) => _analytics.Event("push.local.open", id.ToString());

        /// <summary>
        /// The extra text of the Firebase push is forwarded unchanged.
        /// </summary>
        private void OnFirebasePushOpened(string extra) => _analytics.Event("push.firebase.open", extra);
    }
}
