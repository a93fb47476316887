using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Asks before leaving the game (Escape on the lobby map or the raft's HUD): OK quits, close
    /// and cancel go back.
    /// </summary>
    public class ExitFromGameManager : AbstractWindowManager, IPopUp
    {
        private readonly UIExitFromGameView _view;
        private readonly OnBack _onBack;

        public ExitFromGameManager(UIExitFromGameView view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire, _onBack.Fire, _view.QuitGame);
        }
    }
}
