/*
 * Serializable recipe with its consumed and produced ingredients, duration, level, speed-up time
 * and type. Inject resolves each ingredient's item from the items database, and CanCreate checks
 * whether a set of cells holds enough of every consumed ingredient.
 */
using System.Collections.Generic;
using Containers.Models;
using Things.Models;

namespace Survival.Models {
	[System.Serializable]
	public class StationRecipe
	{
		
		public int Level;
		public int SpeedUpTime;
		public Ingredient[] Consume;
		public Ingredient[] Result;
		public int Duration = 120;
		public Type RecipeType;

		public void Inject(Items db)
		{
			foreach (var consume in Consume)
			{
				consume.Item = db.Get(consume.Thing);
			}

			foreach (var result in Result)
			{
				result.Item = db.Get(result.Thing);
			}
		}

		public enum Type
		{
			Normal,
			Premium,
		}

		public bool CanCreate(Cell[] cells)
		{
			// Quantities are summed per thing uid across all cells, so a stack split over several
			// cells counts as a whole. Example: cells of 3 and 4 meet an amount of 6.
			var dict = new Dictionary<string, int>();

			foreach (var cell in cells)
			{
				if (cell.Thing != null)
				{
					var uid = cell.Thing.Uid.Uid;

					if (dict.ContainsKey(uid))
					{
						dict[uid] += cell.Quantity;
					}
					else
					{
						dict.Add(uid, cell.Quantity);
					}
				}
			}

			foreach (var ingredient in Consume)
			{
				var uid = ingredient.Thing.Uid;

				if (!dict.ContainsKey(uid))
				{
					// A consumed ingredient absent from every cell fails at once, and an empty
					// Consume list always passes.
					return false;
				}

				if (dict[uid] < ingredient.Amount)
				{
					return false;
				}
			}

			return true;
		}
	}
}
