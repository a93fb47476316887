/*
 * Popup shown when the player has no boat. It shows a localized reason and offers to build one.
 * While listening, the view is reparented to the popup layer and returned to the normal HUD on
 * close. The build button closes the popup and opens the crafting window through an open signal
 * created from the WindowsController.
 */
using Acme.Gui;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Islands.View.Windows.View;
using Survival.Signals;
using Survival.Windows;
using static Survival.Windows.CraftingStudiedManager;

namespace Survival.Islands.View.Windows.Managers
{
    public class NoBoatWindowManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        private readonly NoBoatWindow _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localizationManager;
        
        /// <summary>
        /// Holds the crafting window's open signal, built once in the Transitions constructor.
        /// </summary>
        private readonly Transitions _transitions;

        public NoBoatWindowManager(NoBoatWindow view, OnBack onBack,
            Transitions transitions,
            LocalizationManager localizationManager) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localizationManager = localizationManager;
            _transitions = transitions;
        }

        public override void Listen()
        {
            // Moves the view under UIHudController for as long as it is listening. OnClose moves
            // it back.
            _view.SetPopupTransofrm();
            _view.Listen(OnClose, OnBuild);
        }

        private void OnClose()
        {
            _onBack.Fire();
            _view.SetNormalTransform();
        }

        private void SetDescription(string desc)
        {
            // The value passed to Open is a key in the "Islands" localization table, not display
            // text.
            var description = _localizationManager.Get("Islands", desc);
            _view.SetTextDescription(description);
        }

        /// <summary>
        /// Closes first, so the view is back under the normal HUD before crafting opens on the
        /// "Raft" / "Boat" entry.
        /// </summary>
        private void OnBuild()
        {
            OnClose();
            _transitions.Crafting.Fire(new CraftOpenValue("Raft", "Boat"));
        }

        public void Open(string value)
        {
            SetDescription(value);
        }

        /// <summary>
        /// Groups the window transitions this popup can trigger.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<CraftingStudiedManager, CraftOpenValue> Crafting;

            public Transitions(WindowsController window)
            {
                Crafting = window.Window<CraftingStudiedManager, CraftOpenValue>();
            }
        }
    }
}
