/*
 * Serializable upgrade level with its process count, ingredients, dublon price and time
 * coefficient. Inject resolves each ingredient's item from the items database.
 */
using Things.Models;

namespace Survival.Models
{
	[System.Serializable]
	public class StationUpgrade
	{
		public int Level;
		public int ProcessCount;
		public Ingredient[] Ingredients;
		public int Dublons;
		public int TimeCoef;

		public void Inject(Items db)
		{
			foreach (var upgrade in Ingredients)
			{
				upgrade.Item = db.Get(upgrade.Thing);
			}
		}
	}
}
