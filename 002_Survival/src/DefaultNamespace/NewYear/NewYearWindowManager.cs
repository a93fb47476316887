using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DefaultNamespace.NewYear.InfoPop;

namespace DefaultNamespace.NewYear
{
    /// <summary>
    /// New Year event popup; OK goes on to the first page of the event's info popup. The event
    /// runs from December until EndDate.
    /// </summary>
    public class NewYearWindowManager : AbstractWindowManager, IPopUp
    {
        private readonly NewYearWindowView _view;
        private readonly OnBack _onBack;
        private readonly Transitions _transitions;

        public NewYearWindowManager(NewYearWindowView view, OnBack onBack, Transitions transitions) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _transitions = transitions;
        }

        /// <summary>
        /// January 15 that ends the current (or, before it, the last) New Year season.
        /// </summary>
        public static DateTime EndDate()
        {
            var now = DateTime.Now;
            var end = new DateTime(now.Year, 1, 15);
            return now.Month == 12 ? end.AddYears(1) : end;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnInfo);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnInfo()
        {
            _onBack.Fire();
            _transitions.Info.Fire(1);
        }

        public class Transitions
        {
            public readonly OpenSignal<NewYearInfoWindowManager, int> Info;

            public Transitions(WindowsController window)
            {
                Info = window.Window<NewYearInfoWindowManager, int>();
            }
        }
    }
}
