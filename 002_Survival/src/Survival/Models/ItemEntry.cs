/*
 * Serializable loot line whose Count is drawn fresh on each read with Max included, so Min 1 and
 * Max 3 yield 1, 2 or 3.
 */
using System;
using UnityEngine;

namespace Survival.Models
{
	[Serializable]
	public class ItemEntry : IItemEntry
	{
		public string Name;
		public int Min;
		public int Max;
		public bool IsSpecial;
		public float Chance = 1;

		public string Uid => Name;
		public int Count => UnityEngine.Random.Range(Min, Max + 1);
		public bool Special => IsSpecial;
	}
}
