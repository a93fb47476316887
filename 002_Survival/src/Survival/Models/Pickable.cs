/*
 * Serializable fixed loot source: GetEntries returns the stored item array itself, and Uid is the
 * serialized name.
 */
using System.Collections.Generic;
using UnityEngine;
using Acme.Cloud.DataService.Interfaces;

namespace Survival.Models
{
	[System.Serializable]
	public class Pickable : IPickable
	{
		[SerializeField] private string _name;
		[SerializeField] private string _icon;
		[SerializeField] private bool _special;
		[SerializeField] private ItemEntry[] _items;

		public string Icon => _icon;
		public string Uid => _name;
		public bool Special => _special;

		public IEnumerable<IItemEntry> GetEntries()
		{
			return _items;
		}
	}
}
