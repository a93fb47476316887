using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Tells the player no video is available now (localization section "VideoUnavailable").
    /// </summary>
    public class VideoUnavailablePopup : AbstractWindowManager, IPopUp
    {
        private const string Uid = "VideoUnavailable";

        private readonly UIAlertPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;

        public VideoUnavailablePopup(UIAlertPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public override void Show()
        {
            _view.Refresh(_localization.Get(Uid, "Header"), _localization.Get(Uid, "Description"));
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire);
        }
    }
}
