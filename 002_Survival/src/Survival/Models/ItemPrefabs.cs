/*
 * Asset mapping uids to prefab GameObjects; Get throws unless exactly one serialized entry carries
 * the uid.
 */
using System;
using UnityEngine;
using System.Linq;

namespace Survival.Models
{
	[CreateAssetMenu(menuName = "Item Prefabs", fileName = "ItemPregabs", order = 0)]
	public class ItemPrefabs : ScriptableObject, IPrefabProvider
	{
		[Serializable]
		public class Prefab
		{
			public string Uid;
			public GameObject Object;
		}

		[SerializeField] private Prefab[] _icons;

		public GameObject Get(string uid)
		{
			return _icons.Single(x => x.Uid == uid).Object;
		}
	}
}
