using Acme.Gui.Abstractions;
using Acme.Gui.Signals;

namespace Survival.Windows
{
    /// <summary>
    /// The pause (settings) screen: the game stands still while it is open.
    /// </summary>
    public class PauseManager : AbstractWindowManager
    {
        private readonly PauseWindowView _view;
        private readonly OnBack _onBack;
        private readonly Pause _pause;

        public PauseManager(PauseWindowView view, OnBack onBack, Pause pause) : base(view)
        {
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
            _view.Listen(OnClose);
        }

        private void OnClose()
        {
            _onBack.Fire();
            _pause.Fire(false);
        }
    }
}
