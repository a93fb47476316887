using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Controllers;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Renames the player: the popup starts on the saved name, refuses what its check refuses as
    /// it is typed, and accepting writes the name into the player's save.
    /// </summary>
    public class ChangeNamePopupManager : AbstractWindowManager, IPopUp
    {
        private readonly ChangeNamePopup _view;
        private readonly OnBack _onBack;
        private readonly PlayerManager _player;

        public ChangeNamePopupManager(ChangeNamePopup view, OnBack onBack, PlayerManager player) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _player = player;
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire, OnAccept, _onBack.Fire, _player.GetPlayerJson().Name);
        }

        private void OnAccept(string name)
        {
            _player.GetPlayerJson().Name = name;
            _player.Save();
            _onBack.Fire();
        }
    }
}
