/*
 * Runs once when Zenject initializes it and compares the version saved under a data key with the
 * running application version. If they match, it does nothing. Otherwise it stores and saves the
 * running version, and fires the announce window's open signal only when an earlier version had
 * been saved. A first launch therefore records its version silently. The nested Transitions class
 * takes that open signal from the windows controller when it is injected.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Survival.Windows;
using UnityEngine;

namespace Survival.Map
{
    /// <summary>
    /// Announces what a new version brings, once per version, when the lobby map opens; a first
    /// launch only notes its version.
    /// </summary>
    public class AnnounceManager : Zenject.IInitializable
    {
        private const string AnnouncedVersion = "Announce.Version";

        private readonly IDataService _dataService;
        private readonly Transitions _transitions;
        private readonly Statistics.StatisticsManager _statistics;
        private readonly MapSignals.ZoomIn _zoomIn;
        private bool _anounceOpened;

        public AnnounceManager(IDataService dataService, Transitions transitions, Statistics.StatisticsManager statistics)
        {
            _dataService = dataService;
            _transitions = transitions;
            _statistics = statistics;
        }

        public void Initialize()
        {
            // A missing key yields null, which is what marks a first launch.
            var announced = _dataService.Has(AnnouncedVersion) ? _dataService.GetString(AnnouncedVersion) : null;
            if (announced == Application.version)
            {
                return;
            }

            // The new version is saved before the window is fired, so each version is announced at
            // most once for the stored data.
            _dataService.SetString(AnnouncedVersion, Application.version);
            _dataService.Save();
            if (announced != null)
            {
                Anounce();
            }
        }

        void Anounce()
        {
            _transitions.Announce.Fire();
        }



        /// <summary>
        /// Holds the open signal for the updates announce window, obtained from the windows
        /// controller in its injected constructor.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<UpdatesAnnounceManager> Announce;

            [Zenject.Inject]
            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                Announce = window.Window<UpdatesAnnounceManager>();
            }
        }

    }
}
