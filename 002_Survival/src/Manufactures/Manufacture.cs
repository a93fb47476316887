/*
 * Runs a station's recipe in whole seconds. Execute moves Progress toward Duration, and when it
 * gets there, Produce takes each Consume amount from the matching Input cells and puts each Result
 * into Output, reporting it to onCraft and analytics. A run starts or goes on only while
 * RecipeIsActual holds: the inputs must be there (unless Input is null) and Output must have room
 * for one run's results. CalculateSteps and OutputFits both measure space through Room, which is
 * built on Capacity.
 */
using System;
using System.Linq;
using Acme.Analytics;
using Containers.Models;
using Survival.Models;
using Things.Models;
using UnityEngine;

namespace Manufactures
{
    /// <summary>
    /// Turns the recipe's Consume taken from Input (none without Input) into its Result put into
    /// Output, one run per Duration seconds; the time into the current run is kept in Progress.
    /// </summary>
    public class Manufacture : IManufacture
    {
        private readonly string _name;
        private readonly AnalyticsManager _analytics;
        private readonly Action<string, int> _onCraft;
        private LongEntry _progress = new LongEntry {Key = "Progress"};

        public Manufacture(string name, AnalyticsManager analytics, Action<string, int> onCraft)
        {
            _name = name;
            _analytics = analytics;
            _onCraft = onCraft;
        }

        public Cell[] Input { get; set; }
        public Cell[] Output { get; set; }

        public LongEntry Progress
        {
            get => _progress;
            // Assigning null gives a fresh entry keyed "Progress", so Estimaged and Execute never
            // read through a null entry.
            set => _progress = value ?? new LongEntry {Key = "Progress"};
        }

        public StationRecipe Recipe { get; set; }

        public int Duration => Recipe == null ? 0 : Recipe.Duration;

        /// <summary>
        /// Example: Duration 60 and Progress 45 give 15; a Progress beyond Duration clamps to 0.
        /// </summary>
        public int Estimaged => Math.Max(0, Duration - (int) Progress.Value);

        public bool RecipeIsActual()
        {
            // A null Input is a station that consumes nothing, so only output room is checked.
            return Recipe != null && (Input == null || Recipe.CanCreate(Input)) && OutputFits(1);
        }

        public int CalculateSteps()
        {
            if (Recipe == null)
            {
                return 0;
            }

            // Starts unbounded, so without Input only output room limits the count.
            var steps = int.MaxValue;
            if (Input != null)
            {
                foreach (var consume in Recipe.Consume)
                {
                    var have = Input.Where(c => c.Thing != null && c.Thing.Uid.Uid == consume.Thing.Uid).Sum(c => c.Quantity);
                    // Example: a recipe needing 3 wood, with cells holding 4 and 4, gives have 8
                    // and 8 / 3 = 2 runs. An Amount of zero adds no limit.
                    steps = Math.Min(steps, consume.Amount > 0 ? have / consume.Amount : int.MaxValue);
                }
            }

            var fit = 0;
            // Counts up one run at a time until the inputs run out or the next run's results no
            // longer fit.
            while (fit < steps && OutputFits(fit + 1))
            {
                fit++;
            }

            return fit;
        }

        public int Execute(int seconds)
        {
            var spent = 0;
            // Each pass either finishes a run or spends the rest of the seconds. Example: Duration
            // 10, Progress 7, 25 seconds: 3 finishes a run, 10 another, and 10 a third, then the
            // loop ends with Progress at 2 and spent at 25. If the recipe stops being actual, less
            // than seconds is returned.
            while (spent < seconds && RecipeIsActual())
            {
                var step = (int) Math.Min(Duration - Progress.Value, seconds - spent);
                // Clamps a negative step when Progress is past Duration; the check below then
                // still resets and produces.
                step = Math.Max(step, 0);
                Progress.Value += step;
                spent += step;

                if (Progress.Value >= Duration)
                {
                    // Progress is reset before producing; room for this run was checked by
                    // RecipeIsActual at the top of the pass.
                    Progress.Value = 0;
                    Produce();
                }
            }

            return spent;
        }

        public void Reset()
        {
            Progress.Value = 0;
        }

        /// <summary>
        /// Puts items into the output's open cells, filling stacks of the same item first.
        /// </summary>
        protected void PutToOutput(Item item, int amount)
        {
            // First tops up cells already holding this item, up to the smaller of the item's stack
            // and the cell's stack size.
            foreach (var cell in Output.Where(c => c.IsAvailable && c.Thing == item))
            {
                var put = Math.Min(amount, Capacity(cell, item) - cell.Quantity);
                if (put > 0)
                {
                    cell.Add(put);
                    amount -= put;
                }
            }

            // Then fills empty open cells; any amount still left is only logged.
            foreach (var cell in Output.Where(c => c.IsAvailable && c.IsEmpty()))
            {
                if (amount <= 0)
                {
                    break;
                }

                var put = Math.Min(amount, Capacity(cell, item));
                cell.Put(item, put);
                amount -= put;
            }

            if (amount > 0)
            {
                Debug.LogWarningFormat("[{0}] {1} x {2} did not fit into the output of {3}", GetType().Name, amount, item.Uid.Uid, _name);
            }
        }

        /// <summary>How many of the item the output's open cells can still take.</summary>
        protected int Room(Item item)
        {
            if (Output == null || item == null)
            {
                return 0;
            }

            // Empty open cells count their full capacity, cells holding the same item count their
            // free space, and other cells count nothing.
            return Output.Where(c => c.IsAvailable).Sum(c => c.IsEmpty() ? Capacity(c, item) : c.Thing == item ? Math.Max(0, Capacity(c, item) - c.Quantity) : 0);
        }

        private bool OutputFits(int runs)
        {
            // Scales each result by runs, so OutputFits(2) asks for room for two runs at once.
            return Recipe.Result.All(r => Room(r.Item) >= r.Amount * runs);
        }

        private void Produce()
        {
            if (Input != null)
            {
                foreach (var consume in Recipe.Consume)
                {
                    var left = consume.Amount;
                    // Takes from matching cells in order until Amount is gathered.
                    foreach (var cell in Input.Where(c => c.Thing != null && c.Thing.Uid.Uid == consume.Thing.Uid))
                    {
                        var take = Math.Min(left, cell.Quantity);
                        if (take > 0)
                        {
                            cell.Remove(take);
                            left -= take;
                        }
                    }
                }
            }

            foreach (var result in Recipe.Result)
            {
                PutToOutput(result.Item, result.Amount);
                _onCraft?.Invoke(result.Thing.Uid, result.Amount);
                _analytics.Event("station.craft", _name + "." + result.Thing.Uid);
            }
        }

        private static int Capacity(Cell cell, Item item)
        {
            // A non-stackable item takes one place per cell, whatever the cell's stack size.
            var stack = item.Stackable ? item.StackSize : 1;
            return Math.Min(stack, cell.StackSize);
        }
    }
}
