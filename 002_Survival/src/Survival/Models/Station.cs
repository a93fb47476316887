/*
 * Serializable description of a station type: uid, kind, saved entries, container settings,
 * recipes, upgrades, slot count and slot costs.
 */
using System;
using static Containers.Models.Storage;
using UnityEngine;

namespace Survival.Models
{
	[Serializable]
	public class Station
	{
		public string Uid;
		public string Kind;
		public LongEntry[] Entries;
		public Settings[] Containers;
		public StationRecipe[] Recipes;
		public StationUpgrade[] Upgrades;
		public int Slots;
		public int[] SlotCosts;
	}
}
