using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Tells the player no video is available now: the alert popup on the localization section
    /// "VideoUnavailable".
    /// </summary>
    public class VideoUnavailablePopup : AlertPopupManager
    {
        private const string Uid = "VideoUnavailable";

        public VideoUnavailablePopup(UIAlertPopup view, OnBack onBack, LocalizationManager localization)
            : base(view, onBack, localization)
        {
        }

        public override void Show()
        {
            Open(Uid);
            base.Show();
        }
    }
}
