using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Tells the player that advertising was turned off; both buttons close it.
    /// </summary>
    public class NoAdvManager : AbstractWindowManager, IPopUp
    {
        private readonly UIInfoWindowNoAdv _view;
        private readonly OnBack _onBack;

        public NoAdvManager(UIInfoWindowNoAdv view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire, _onBack.Fire);
        }
    }
}
