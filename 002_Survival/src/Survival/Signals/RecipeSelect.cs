/*
 * Declares a Zenject signal whose subscribers receive one Recipe value.
 */
using Things.Models;
using Zenject;

namespace Survival.Signals
{
    public class RecipeSelect : Signal<Recipe, RecipeSelect>
    {
    }
}
