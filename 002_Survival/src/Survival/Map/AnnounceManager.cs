using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Survival.Windows;
using UnityEngine;

namespace Survival.Map
{
    public class AnnounceManager
    {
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

        /// <summary>
        /// Holds no setup.
        /// </summary>
        public void Initialize()
        {
    
        }

        void Anounce()
        {
            _transitions.Announce.Fire();
        }



        public class Transitions
        {
            /// <summary>
            /// Signal that opens the UpdatesAnnounceManager window.
            /// </summary>
            public readonly OpenSignal<UpdatesAnnounceManager> Announce;

            [Zenject.Inject]
            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                Announce = window.Window<UpdatesAnnounceManager>();
            }
        }

    }
}
