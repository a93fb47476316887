/*
 * Stores the enemy tables of all islands and rolls which enemies appear on one. Get finds an
 * island's table by Index. GetEnemies draws a random number of distinct entries by weighted
 * choice, adding each chosen entry's enemy index as many times as that entry's own count roll
 * gives.
 */
using System;
using System.Collections.Generic;
using Survival.Ai.Enemy.Models;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.Data.Enemies
{
    [CreateAssetMenu(menuName = "Enemy/EnemiesOnIslands", fileName = "EnemiesOnIslands")]
    public class EnemiesOnIslands : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_eoi")]
        [SerializeField]
        private List<EnemiesOnIsland> _eoi;

        /// <summary>
        /// Matches with Index ==, so only Archipelago and Island count; a missing island logs and
        /// returns null.
        /// </summary>
        public EnemiesOnIsland Get(Index index)
        {
            var island = _eoi.Find(e => e.Index == index);

            if (island == null)
            {
                Debug.Log("[EnemiesOnIslands] can't find island with index = " + index.GetUid());
                return null;
            }

            return island;
        }

        public List<EnemyIndex> GetEnemies(Index islandIndex)
        {
            var enemies = new List<EnemyIndex>();
            var islandEnemies = Get(islandIndex);

            if (islandEnemies == null)
            {
                return enemies;
            }

            var allEnwmiesCount = islandEnemies.Enemies.Count;

            if (allEnwmiesCount <= 0)
            {
                Debug.LogError("[EnemiesOnIslandManager] islandEnemies.Enemies.Count <= 0. Return empty enemies list.");
                return enemies;
            }

            var chanceSum = 0;
            // Working list of copies; entries are removed from it as they are picked, so each
            // entry is chosen at most once per call.
            var tempEnemyListForRand = new List<EnemyOnIsland>();

            foreach (var enm in islandEnemies.Enemies)
            {
                chanceSum += enm.Chance;

                tempEnemyListForRand.Add(enm.Clone());
            }

            // Unity's integer Random.Range excludes its upper bound, hence Max + 1: Min 1 and Max
            // 3 yield 1, 2 or 3, and the result is then capped at the entry count.
            var enemiesCount = UnityEngine.Random.Range(islandEnemies.Min, islandEnemies.Max + 1);

            if (enemiesCount > allEnwmiesCount)
            {
                enemiesCount = allEnwmiesCount;
            }

            // Stops early once the remaining weights sum to zero, so zero-chance entries are never
            // drawn.
            while (enemiesCount > 0 && chanceSum > 0)
            {
                var randomValue = UnityEngine.Random.Range(0, chanceSum);

                float prevChanceSum = 0;

                for (int i = 0, l = tempEnemyListForRand.Count; i < l; i++)
                {
                    var enm = tempEnemyListForRand[i];

                    // Walks cumulative weight bands: with chances 50, 30 and 20 and a roll of 65,
                    // the bands are 0-50, 50-80 and 80-100, so the second entry is picked and the
                    // sum drops to 70.
                    if (randomValue >= prevChanceSum && randomValue < prevChanceSum + enm.Chance)
                    {
                        for (int j = 0, k = enm.GetCount(); j < k; j++)
                        {
                            enemies.Add(enm.Index);
                        }

                        tempEnemyListForRand.RemoveAt(i);
                        chanceSum -= enm.Chance;
                        enemiesCount--;
                        break;
                    }

                    prevChanceSum += tempEnemyListForRand[i].Chance;
                }
            }

            return enemies;
        }


        public override void Clear()
        {
            _eoi.Clear();
        }
    }
		
		[System.Serializable]
		public class EnemyOnIsland
		{
			[HideInInspector] 
			public string Header;
			[HideInInspector]
			public EnemyIndex Index;
			public int Min;
			public int Max;
			public int Chance;
			public string Uid => Index.ToString();

			public int GetCount()
			{
				return UnityEngine.Random.Range(Min, Max + 1);
			}

			public EnemyOnIsland Clone()
			{
				return new EnemyOnIsland()
				{
					Header = Header,
					Index  = Index,
					Min    = Min,
					Max    = Max,
					Chance = Chance
				};
			}
		}
	}
