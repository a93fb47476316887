/*
 * Lists the current station's recipes and keeps the highlighted row in step with
 * StationRecipeSelect. A tap fires that signal instead of selecting directly, and the row is
 * marked when the signal comes back, so a recipe chosen elsewhere is shown as well. Attach must
 * run before Listen, which reads the station's recipes; Unlisten drops the signal handler and
 * clears the highlight.
 */
using System;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    /// <summary>
    /// The recipes of the upgradable station the player opened (the upgradable crafting window's
    /// "StationUpgradable" panel): a recipe up to one level above the station's is chosen
    /// (StationRecipeSelect, which the station panel shows), a higher one is refused with an alert.
    /// </summary>
    public class RecipesUpgradableManager : ICrafting, IPanel
    {
        private readonly UIRecipesUpgradablePanel _view;
        private readonly StationManager _stationManager;
        private readonly StationRecipeSelect _recipeSelect;
        private readonly Transitions _transitions;
        private StationInstance _instance;

        public RecipesUpgradableManager(UIRecipesUpgradablePanel view, StationManager stationManager,
            StationRecipeSelect recipeSelect, Transitions transitions)
        {
            _view = view;
            _stationManager = stationManager;
            _recipeSelect = recipeSelect;
            _transitions = transitions;
        }

        public string Uid => "StationUpgradable";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stationManager.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnSelect, OnLowLevel);
            _view.SetRecipes(_instance, _instance.Recipes.ToList(), null);
            _recipeSelect.Listen(OnRecipeSelect);
        }

        public void Unlisten()
        {
            _recipeSelect.Unlisten(OnRecipeSelect);
            _view.Deselect();
            _view.Unlisten();
        }

        private void OnSelect(int index)
        {
            _recipeSelect.Fire(_instance.Recipes[index]);
        }

        private void OnRecipeSelect(StationRecipe recipe)
        {
            // The row is found by reference among the station's recipes; a recipe that is not one
            // of them gives index -1.
            _view.Select(Array.IndexOf(_instance.Recipes, recipe));
        }

        private void OnLowLevel(int index)
        {
            // The tapped index is not used: every refused tap shows the same alert, keyed by the
            // string StationLevelLow.
            _transitions.Alert.Fire("StationLevelLow");
        }

        /// <summary>
        /// Holds the opener of the alert popup, taken once from the WindowsController when this
        /// helper is built.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;

            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
            }
        }
    }
}
