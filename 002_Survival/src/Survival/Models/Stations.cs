/*
 * Downloadable asset that lists every station description. Find returns the station with a given
 * uid, or null when there is none, and throws when more than one matches. Inject resolves items
 * for every recipe and upgrade of every station. Sort orders the list by uid, and Clear empties
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

using Things;

namespace Survival.Models {
	[CreateAssetMenu(menuName = "Stations", fileName = "Stations")]
	public class Stations : DownloadableScriptableObject {
		#region data
		[FormerlySerializedAs("_stations")]
		public List<Station> List;
		#endregion

		#region methods
		public Station Find(string station) {
			return List.SingleOrDefault(x => x.Uid == station);
		}

		public void Inject(Things.Models.Items db)
		{
			foreach (var station in List)
			{
				foreach (var recipe in station.Recipes)
				{
					recipe.Inject(db);
				}

				foreach (var upgrade in station.Upgrades)
				{
					upgrade.Inject(db);
				}
			}
		}

		public void Sort()
		{
			List = List.OrderBy(x => x.Uid).ToList();
		}

		public override void Clear()
		{
			List.Clear();
		}
		#endregion
	}
}
