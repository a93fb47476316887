using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;

namespace Survival.Windows
{
    /// <summary>
    /// Tells the player the inventory has no room (localization section "NotEnoughSpace"); on yes
    /// the popup closes and the opener's actions run anyway, on no nothing is taken.
    /// </summary>
    public class NotEnoughSpacePopupManager : AbstractWindowManager, IOpen<Action[]>, IPopUp
    {
        private readonly YesNoPopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private Action[] _actions;

        public NotEnoughSpacePopupManager(YesNoPopup view, OnBack onBack, LocalizationManager localization) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
        }

        public void Open(Action[] actions)
        {
            _actions = actions;
            _view.Refresh(_localization.Get("NotEnoughSpace", "Description"), _localization.Get("NotEnoughSpace", "Header"));
        }

        public override void Listen()
        {
            _view.Listen(OnYes, _onBack.Fire);
        }

        private void OnYes()
        {
            var actions = _actions ?? Array.Empty<Action>();
            _actions = null;
            _onBack.Fire();
            foreach (var action in actions)
            {
                action?.Invoke();
            }
        }
    }
}
