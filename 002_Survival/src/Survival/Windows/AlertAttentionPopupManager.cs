/*
 * Popup manager that fills the view with three localized texts when opened and routes the view's
 * callback to the back signal.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// A warning popup; the value opened with is its localization section ("Header",
    /// "Attention", "Description"), e.g. "NoInternet".
    /// </summary>
    public class AlertAttentionPopupManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly UIAlertAttentionPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        public AlertAttentionPopupManager(UIAlertAttentionPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public void Open(string uid)
        {
            // Each text is the key of that name inside the section given by uid, for example
            // "NoInternet" with "Header".
            _view.Refresh(_localization.Get(uid, "Header"), _localization.Get(uid, "Attention"), _localization.Get(uid, "Description"));
        }

        public override void Listen()
        {
            // The one action the view reports is sent to the back signal.
            _view.Listen(_onBack.Fire);
        }
    }
}
