/*
 * A quest list asset with lookups by uid and by event start, plus a pass that links each reward to
 * its item.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;
using Things.Models;

namespace Quests
{
	[CreateAssetMenu(menuName = "Quests/QuestsDatabase", fileName = "QuestsDatabase")]
	public class QuestsDatabase : DownloadableScriptableObject
	{
		[FormerlySerializedAs("_quests"), SerializeField]
		private List<Quest> _quests;

		/// <summary>
		/// Returns a copy, so changing the array leaves the list as it is.
		/// </summary>
		public Quest[] GetAll() => _quests.ToArray();

		public override void Clear() => _quests.Clear();

		/// <summary>
		/// Returns null when no quest has the uid. SingleOrDefault throws if two quests share one.
		/// </summary>
		public Quest Get(string uid) => _quests.SingleOrDefault(f => f.Uid == uid);

		/// <summary>
		/// Returns the quests with a non-empty EventStart, in a new list.
		/// </summary>
		public List<Quest> GetEventQuests() => _quests.FindAll(x => !string.IsNullOrEmpty(x.EventStart));

		public void Inject(Things.Models.Items itemDb)
		{
			foreach (var quest in _quests)
			{
				foreach (var reward in quest.Rewards)
				{
					// Sets every reward's Item from the item database by its Thing id.
					reward.Item = itemDb.Get(reward.Thing);
				}
			}
		}
	}
}
