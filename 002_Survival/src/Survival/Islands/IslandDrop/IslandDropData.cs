/*
 * Asset table of island drop settings keyed by island string. Both lookups log an error and fall
 * back to the first row when the island is missing, so an empty table makes _list[0] throw
 * ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using Survival.Islands.ResOnIsland;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;
using Model = Survival.Islands.ResOnIsland.Model;

namespace Survival.Islands.IslandDrop
{
	[CreateAssetMenu(menuName = "Islands/IslandDrop", fileName = "IslandDrop")]
	public class IslandDropData : DownloadableScriptableObject
	{
		[FormerlySerializedAs("_list")]
		[SerializeField]
		private List<IslandDropModel> _list;

		public int GetMaxResByType(string islandIndex, Model.ResType type)
		{
			var islandDropModel =
				_list.Find(x => x.IslandIndex == islandIndex);
			
			if (islandDropModel == null)
			{
				Debug.LogError("не задано значение для острова " + islandIndex + " в таблице IslandDrop, будет использовать значение для 1.1");
				islandDropModel = _list[0];
			}
			
			// A missing resource type likewise falls back to the row's first entry, so a row
			// listing only one type returns that type's amount for any type asked.
			var res = islandDropModel.Res.Find(x => x.ResType == type);

			if (res == null)
			{
				Debug.LogError("не задано значение типа ресурсов "+type+" для острова " + islandIndex + " в таблице IslandDrop, будет использовать первое");
				res = islandDropModel.Res[0];
			}
			
			return res.ResAmount;
		}
		
		public List<DropContainers.TypeDropContainers> GetDropContainers(string islandIndex)
		{
			var islandDropModel =
				_list.Find(x => x.IslandIndex == islandIndex);
			
			if (islandDropModel == null)
			{
				Debug.LogError("не заданы дропконтейнеры для острова " + islandIndex + " в таблице IslandDrop, будет использовать значение для 1.1");
				islandDropModel = _list[0];
			}

			// Returns the row's own list, not a copy.
			return islandDropModel.DropContainers;
		}
	}
}
