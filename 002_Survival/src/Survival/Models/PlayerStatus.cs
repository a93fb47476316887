/*
 * Picks the Health, Hunger and Thirst scales out of the given statuses by uid and keeps every
 * status in a list for lookup by uid.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Scales.Interfaces;

namespace Survival.Models {
	[System.Serializable]
	public class PlayerStatus
	{
		public const string HEALTH = "Health";
		public const string HUNGER = "Hunger";
		public const string THIRST = "Thirst";
		public readonly IStatus Health;
		public readonly IStatus Hunger;
		public readonly IStatus Thirst;
		List<IStatus> _statuses;

		public PlayerStatus(List<Survival.Scales.Statuses.Status> statuses)
		{
			// Single throws unless exactly one status carries each of the three uids, so the input
			// list must hold each of them once.
			Health = statuses.Single(x => x.Uid.Equals(PlayerStatus.HEALTH));
			Hunger = statuses.Single(x => x.Uid.Equals(PlayerStatus.HUNGER));
			Thirst = statuses.Single(x => x.Uid.Equals(PlayerStatus.THIRST));
			_statuses = new List<IStatus>();

			foreach (var status in statuses) {
				_statuses.Add(status);
				UnityEngine.Debug.Log(status);
			}

			// The hunger and thirst maximums are set to 100 here, replacing whatever the statuses
			// came with.
			Hunger.Maximum = 100;
			Thirst.Maximum = 100;
		}

		public List<IStatus> Statuses
		{
			get
			{
				return _statuses;
			}
		}

		public IStatus GetStatus(string uid)
		{
			// Returns null when no status has the uid.
			return _statuses.Find(x => x.Uid.Equals(uid));
		}
	}
}
