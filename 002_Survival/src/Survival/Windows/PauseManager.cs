using Acme.Gui.Controllers;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Survival.PhotoMode;

namespace Survival.Windows
{
    /// <summary>
    /// The pause (settings) screen: the game stands still while it is open; photo mode opens from it.
    /// </summary>
    public class PauseManager : AbstractWindowManager
    {
        private readonly PauseWindowView _view;
        private readonly OnBack _onBack;
        private readonly Pause _pause;
        private readonly OpenSignal<PhotoModeManager> _photoMode;

        public PauseManager(PauseWindowView view, OnBack onBack, Pause pause, WindowsController windows) : base(view)
        {
            _photoMode = windows.Window<PhotoModeManager>();
            _view = view;
            _onBack = onBack;
            _pause = pause;
        }

        public override void Show()
        {
            _pause.Fire(true);
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnPhoto);
        }

        private void OnClose()
        {
            _onBack.Fire();
            _pause.Fire(false);
        }

        /// <summary>Photo mode takes the place of the pause screen and pauses the game itself.</summary>
        private void OnPhoto()
        {
            OnClose();
            _photoMode.Fire();
        }
    }
}
