/*
 * Fills a one-message popup with localized text and hands its close action to the shared back
 * signal.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// A popup with one message; the value opened with is the message's localization section
    /// ("Header" and "Description").
    /// </summary>
    public class AlertPopupManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly UIAlertPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        public AlertPopupManager(UIAlertPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        /// <summary>
        /// Both texts are read from the same localization section, uid, under the keys Header and
        /// Description. Open stores nothing, so the view shows this message until Open is called
        /// again.
        /// </summary>
        public void Open(string uid)
        {
            _view.Refresh(_localization.Get(uid, "Header"), _localization.Get(uid, "Description"));
        }

        public override void Listen()
        {
            // The view's only callback is OnBack.Fire, so closing is left to whatever handles that
            // signal.
            _view.Listen(_onBack.Fire);
        }
    }
}
