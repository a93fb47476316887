/*
 * Shows the dublon chest popup with its localized description. The video button closes the popup
 * and then hands over to RegularIAPsManager.OnVideo.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Survival.Windows.Panels;

namespace Survival.Windows
{
    /// <summary>
    /// The dublon chest: its text comes from the localization section "DublonChest"; the video
    /// button gives the dublons of the coins video.
    /// </summary>
    public class DublonChestOpenManager : AbstractWindowManager
    {
        private readonly UIDublonChestOpenView _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly RegularIAPsManager _regularIAPs;

        public DublonChestOpenManager(UIDublonChestOpenView view, OnBack onBack, LocalizationManager localization,
            RegularIAPsManager regularIAPs) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _regularIAPs = regularIAPs;
        }

        public override void Show()
        {
            // The text is read from localization on every Show, before the base class shows the
            // view.
            _view.SetText(_localization.Get("DublonChest", "Description"));
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire, OnVideo);
        }

        private void OnVideo()
        {
            // Back fires first, so this popup is already closed when the video flow starts.
            _onBack.Fire();
            _regularIAPs.OnVideo();
        }
    }
}
