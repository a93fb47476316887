/*
 * Builds the studied-recipes crafting window each time it opens. Open only stores the station and
 * the recipe. Listen attaches the health bar, the crafting panel whose Uid equals the station, and
 * the "CraftStudiedInfo" panel if there is one, then starts them and re-selects the stored recipe.
 * Unlisten stops and detaches the same panels, so Open must run before Listen for more than the
 * health bar to appear.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Signals;
using Survival.Views;
using Survival.Windows.Panels;
using Things.Models;

namespace Survival.Windows
{
    /// <summary>
    /// The crafting window of the recipes the player studied, opened on a station's recipes
    /// (the ICrafting panel named after CraftOpenValue.Station) beside the recipe's info panel,
    /// with the recipe CraftOpenValue.Recipe names chosen (RecipeSelect).
    /// </summary>
    public class CraftingStudiedManager : AbstractWindowManager, IOpen<CraftingStudiedManager.CraftOpenValue>
    {
        /// <summary>
        /// Passed to Open. Recipe may be null or empty, and then nothing is pre-selected.
        /// </summary>
        public class CraftOpenValue
        {
            public readonly string Station;
            public readonly string Recipe;

            public CraftOpenValue(string station, string recipe)
            {
                Station = station;
                Recipe = recipe;
            }
        }

        private const string InfoUid = "CraftStudiedInfo";

        private readonly UICraftingView _view;
        private readonly List<ICrafting> _panels;
        private readonly HealthManager _health;
        private readonly OnBack _onBack;
        private readonly Recipes _recipes;
        private readonly RecipeSelect _recipeSelect;
        /// <summary>
        /// Holds the panels attached by the last Listen. Unlisten walks this list and then empties
        /// it, so each panel is stopped and detached once.
        /// </summary>
        private readonly List<ICrafting> _attached = new List<ICrafting>();
        private CraftOpenValue _value;

        public CraftingStudiedManager(UICraftingView view, List<ICrafting> panels, HealthManager health, OnBack onBack,
            Recipes recipes, RecipeSelect recipeSelect) : base(view)
        {
            _view = view;
            _panels = panels;
            _health = health;
            _onBack = onBack;
            _recipes = recipes;
            _recipeSelect = recipeSelect;
        }

        public void Open(CraftOpenValue value)
        {
            _value = value;
        }

        public override void Listen()
        {
            _view.Listen(_onBack.Fire);
            _view.AttachTop(_health);

            // A null _value (Open not yet called) or a station with no matching panel ends Listen
            // here. Only the back handler and the health bar are set up, and _attached stays
            // empty, which Unlisten relies on.
            var recipes = _value == null ? null : _panels.FirstOrDefault(p => p.Uid == _value.Station);
            if (recipes == null)
            {
                return;
            }

            _view.AttachRecipes(recipes);
            _attached.Add(recipes);
            var info = _panels.FirstOrDefault(p => p.Uid == InfoUid);
            if (info != null)
            {
                _view.AttachInfo(info);
                _attached.Add(info);
            }

            _attached.ForEach(p => p.Listen());
            // The recipe chosen is kept, so a popup over the window (speed-up, purchase) returns to it.
            _recipeSelect.Listen(OnRecipeSelect);
            // A null or empty Recipe skips the lookup. If Get returns null, nothing is fired
            // either.
            var recipe = string.IsNullOrEmpty(_value.Recipe) ? null : _recipes.Get(_value.Recipe);
            if (recipe != null)
            {
                _recipeSelect.Fire(recipe);
            }
        }

        public override void Unlisten()
        {
            // The select listener was registered only when a station panel was found, and that is
            // exactly when _attached is non-empty.
            if (_attached.Count > 0)
            {
                _recipeSelect.Unlisten(OnRecipeSelect);
            }

            foreach (var panel in _attached)
            {
                panel.Unlisten();
                panel.Detach();
            }

            _attached.Clear();
            _health.Detach();
            base.Unlisten();
        }

        private void OnRecipeSelect(Recipe recipe)
        {
            // Builds a new value with the same station, since the fields of CraftOpenValue are
            // readonly.
            _value = new CraftOpenValue(_value.Station, recipe.Uid);
        }
    }
}
