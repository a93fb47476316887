using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Survival.Views.UIView;
using static Survival.Windows.CraftingStudiedManager;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The HUD's controls: opens crafting on a recipe and drives the controls panel's buttons.
    /// </summary>
    public class HudControlsManager
    {
        /// <summary>The HUD buttons a PressButton signal names.</summary>
        public enum TypeButtons
        {
            Action,
            Backpack,
            Crafting,
            Map,
            Home,
            Replace,
            Settings
        }

        /// <summary>The station whose recipes the player crafts by hand.</summary>
        private const string HandCrafting = "Raft";

        private readonly UIHudControlsPanel _view;
        private readonly Transitions _transitions;

        public HudControlsManager(UIHudControlsPanel view, Transitions transitions)
        {
            _view = view;
            _transitions = transitions;
        }

        /// <summary>Opens crafting with the recipe chosen (none for an empty uid).</summary>
        public void OnCrafting(string recipe)
        {
            _transitions.Crafting.Fire(new CraftOpenValue(HandCrafting, recipe));
        }

        /// <summary>Opens crafting on the construction the player still needs.</summary>
        public void CraftOpen(string recipe)
        {
            OnCrafting(recipe);
        }

        public void HideMapButtonFlash()
        {
            _view.SelectMapButton(false);
        }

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
