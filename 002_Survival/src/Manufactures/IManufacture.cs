using Survival.Models;

namespace Manufactures
{
    /// <summary>
    /// A station's production of its current recipe over time, in seconds.
    /// </summary>
    public interface IManufacture
    {
        StationRecipe Recipe { get; set; }

        /// <summary>Seconds one run of the recipe takes.</summary>
        int Duration { get; }

        /// <summary>Seconds left in the current run.</summary>
        int Estimaged { get; }

        /// <summary>True while the recipe can run: its inputs are there and its output fits.</summary>
        bool RecipeIsActual();

        /// <summary>How many runs the inputs and the free output allow.</summary>
        int CalculateSteps();

        /// <summary>Runs up to the given seconds and returns the seconds actually spent.</summary>
        int Execute(int seconds);

        void Reset();
    }
}
