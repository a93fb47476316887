/*
 * Builds a synthetic score table around the player's score and persists it through the data
 * service. Load delegates to Generate, which creates random rivals, adds the player, ranks
 * everyone and saves. Each call replaces Entries, which stays null until the first Load.
 */
using Acme.Cloud.DataService.Interfaces;
using Survival.Controllers;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Models
{
	public class Leaderboard
	{
		public LeaderboardEntry[] Entries { get; private set; }

		private readonly Nicknames _nicknames;
		private readonly IDataService _db;
		private readonly PlayerManager _player;

		public Leaderboard(Nicknames nicknames, IDataService db, PlayerManager player)
		{
			_nicknames = nicknames;
			_db = db;
			_player = player;
		}

		/// <summary>
		/// Stores the entry count under "Entries" and each entry under its index as key ("0", "1"
		/// and so on), then commits.
		/// </summary>
		private void Save()
		{
			_db.SetInt("Entries", Entries.Length);
			var i = 0;
			foreach (var e in Entries)
			{
				_db.SetObject(i.ToString(), e);
				i++;
			}
			_db.Save();
		}

		public void Load(int count, long score)
		{
			Generate(count, score);
		}

		private void Generate(int count, long score)
		{
			// Rival scores fall in [score / 1.4, score * 1.4), so a score of 1400 gives 1000 to
			// 1959; a min of 0 sets the upper bound to 100 instead.
			var min = (int)((float)score / 1.4f);
			var max = (int)(min == 0 ? 100 : (float)score * 1.4f);

			var entries = new List<LeaderboardEntry>();
			for (var i = 0; i < count; i++)
			{
				var e = new LeaderboardEntry()
				{
					Nickname = _nicknames.Get(),
					Score = Random.Range(min, max)
				};
				entries.Add(e);
			}
			entries.Add(new LeaderboardEntry() {User = true, Nickname = _player.GetPlayerJson().Name, Score = (int)score});

			entries.Sort((x, y) => -x.Score.CompareTo(y.Score));

			// The starting rank shrinks as the top score grows and is floored at 1: a top score of
			// 15000 gives 846 - 423 = 423, and 30000 or more gives 1. Later rows count up from
			// there.
			var position = Mathf.Max(1, (int)(846 - 846L * entries[0].Score / 30000));
			for (var i = 0; i < entries.Count; ++i)
			{
				entries[i].Position = position++;
			}

			Entries = entries.ToArray();
			Save();
		}
	}
}
