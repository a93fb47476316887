/*
 * Serializable leaderboard row; User marks the player's own row.
 */
using System;

namespace Survival.Models
{
	[Serializable]
	public class LeaderboardEntry
	{
		public bool User;
		public int Position;
		public string Nickname;
		public int Score;
	}
}
