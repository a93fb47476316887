/*
 * Declares a Zenject signal whose subscribers receive one StationRecipe value.
 */
using Survival.Models;
using Zenject;

namespace Survival.Signals
{
    public class StationRecipeSelect : Signal<StationRecipe, StationRecipeSelect>
    {
    }
}
