/*
 * Random loot source that hands out a varying subset of its Items. GetEntries decides how many to
 * draw, and SetEntries picks them by weighted sampling from a working copy. Each pick is removed
 * from the copy, so no entry repeats.
 */
using System.Collections.Generic;
using System.Linq;

namespace Survival.Models
{
	[System.Serializable]
	public class PickableRandom : IPickable
	{
		public string Id;
		public bool IsSpecial;
		public List<ItemEntry> Items;
		public bool IsAvailable;
		public int MinCommon = 1;
		public int MaxCommon = 1;
		public float ChanceToSpawn = 1;

		public string Uid => Id;
		public bool Special => IsSpecial;

		public IEnumerable<IItemEntry> GetEntries()
		{
			List<ItemEntry> items = new List<ItemEntry>();
			foreach (var i in Items)
				items.Add(i);
			int maxAttempts;
			// When MaxCommon reaches the item count, the count itself is the exclusive upper
			// bound, so 3 items with MinCommon 1 yield 1 or 2 draws. Otherwise the range is
			// MinCommon through MaxCommon inclusive.
			if (MaxCommon >= items.Count)
				maxAttempts = UnityEngine.Random.Range(MinCommon, items.Count);
			else
				maxAttempts = UnityEngine.Random.Range(MinCommon, MaxCommon + 1);

			var buffer = SetEntries(items, maxAttempts);
			var result = new ItemEntry[maxAttempts];
			buffer.CopyTo(result, 0);
			return result;
		}

		private ItemEntry[] SetEntries(List<ItemEntry> items, int attempts)
		{
			float totalChance = 0;
			int count = 0;
			ItemEntry[] result = new ItemEntry[attempts];
			for (int i = 0, n =  items.Count; i < n; ++i)
				totalChance += items[i].Chance;
			if (items.Count > 0)
			{
				// The chance total is summed once, before any removal, so after some picks a draw
				// can land past the remaining slices. In that case nothing matches and the loop
				// draws again.
				while (attempts > 0)
				{
					float randomNumber = UnityEngine.Random.Range(0, totalChance);
					float accumulator = 0;
					for (int i = 0, n = items.Count; i < n; ++i)
					{
						if (randomNumber >= accumulator && randomNumber < accumulator + items[i].Chance)
						{
							result[count] = items[i];
							items.RemoveAt(i);
							--attempts;
							++count;
							break;
						}
						accumulator += items[i].Chance;
					}
				}
			}
			return result;
		}
	}
}
