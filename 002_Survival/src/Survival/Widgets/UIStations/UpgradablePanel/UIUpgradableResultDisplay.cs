/*
 * Fills a fixed set of slots from a recipe: the first result goes in the result slot, each
 * ingredient is shown with the amount the container holds of it, and each effect is shown with its
 * localized text. Slots beyond what the recipe or the effect list provides are hidden. The back
 * and cook buttons take their callbacks through Listen and drop them through Unlisten.
 */
using System;
using System.Collections.Generic;
using Acme.Localization.Controllers;
using Containers.Controllers;
using Survival.Models;
using Survival.Scales.DataBase;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels.NewStations;
using UnityEngine;
using Zenject;

namespace Survival.Widgets.UIStations.UpgradablePanel
{
    /// <summary>
    /// The chosen recipe of an upgradable station: its result, its ingredients against what the
    /// player has, and the effects of the result; with the back and cook buttons.
    /// </summary>
    public class UIUpgradableResultDisplay : MonoBehaviour
    {
        [SerializeField] private UIUpgradableResultSlot _result;
        [SerializeField] private UIUpgradableResultSlot[] _ingredients = new UIUpgradableResultSlot[0];
        [SerializeField] private DescriptionPanel[] _effects = new DescriptionPanel[0];
        [SerializeField] private UISimpleButton _back;
        [SerializeField] private UISelectorButton _cook;

        /// <summary>
        /// Filled by Zenject when the object is injected; SetRecipe needs it for the effect texts.
        /// </summary>
        [Inject] private LocalizationManager _localization;

        public void Listen(Action onBack, Action onCook)
        {
            _back.Listen(onBack);
            _cook.Listen(onCook);
        }

        public void Unlisten()
        {
            _back.Unlisten();
            _cook.Unlisten();
        }

        public void SetRecipe(StationRecipe recipe, StackContainer container, List<WindowView> effects)
        {
            var result = recipe.Result[0];
            _result.Set(result.Item, result.Amount, true);
            for (var i = 0; i < _ingredients.Length; i++)
            {
                // With four slots and two ingredients, slots 0 and 1 are filled and slots 2 and 3
                // are hidden; ingredients past the last slot are not shown.
                var shown = i < recipe.Consume.Length;
                _ingredients[i].gameObject.SetActive(shown);
                if (shown)
                {
                    var ingredient = recipe.Consume[i];
                    // The last argument is the count the container holds of the ingredient's
                    // thing, passed next to the required amount.
                    _ingredients[i].Set(ingredient.Item, ingredient.Amount, false, container.Count(ingredient.Thing));
                }
            }

            for (var i = 0; i < _effects.Length; i++)
            {
                // A null effect list hides every effect slot.
                var shown = effects != null && i < effects.Count;
                _effects[i].gameObject.SetActive(shown);
                if (shown)
                {
                    var effect = effects[i];
                    _effects[i].Set(effect.Value, effect.Icon, _localization.Get(effect.Localization));
                }
            }
        }

        /// <summary>Draws the eye to the cook button.</summary>
        public void FocusButton(bool flashing)
        {
            _cook.ShowSelect(flashing);
        }
    }
}
