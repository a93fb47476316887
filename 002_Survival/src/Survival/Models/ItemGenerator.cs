/*
 * Weighted random picker over a serialized list of PickableRandom generators. Initialize must run
 * before the parameterless Get, which draws only from generators flagged available. The uid
 * lookups search the full list, whether a generator is available or not.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Models
{
	[CreateAssetMenu(menuName = "Survival/Item Generator", fileName = "ItemGenerator", order = 0)]
	public class ItemGenerator : DownloadableScriptableObject
	{
		[FormerlySerializedAs("_generators")][SerializeField] private List<PickableRandom> _generators;

		private List<PickableRandom> _generatorsAvailable;
		
		public void Initialize()
		{
			_generatorsAvailable = new List<PickableRandom>();
			foreach (var i in _generators)
				if (i.IsAvailable) 
					_generatorsAvailable.Add(i);
		}

		public override void Clear()
		{
			_generators.Clear();
		}

		public IPickable Get(string uid)
		{
			return _generators.Single(x => x.Uid == uid);
		}

		/// <summary>
		/// Roulette pick: r falls in [0, total], and each generator owns the slice [accumulator,
		/// accumulator + chance). With chances 1 and 3, r = 2.5 lands in the second slice. Returns
		/// null if no slice contains r, as when no generator is available.
		/// </summary>
		public IPickable Get()
		{
			float totalChance = 0;
			foreach (var i in _generatorsAvailable)
				totalChance += i.ChanceToSpawn;
			
			float r = UnityEngine.Random.Range(0, totalChance);
 
			float accumulator = 0;
			foreach (var i in _generatorsAvailable)
			{
				if (r >= accumulator && r < accumulator + i.ChanceToSpawn)
				{
					return i;
				}
	 
				accumulator += i.ChanceToSpawn;
			}

			return null;
		}
		
		public PickableRandom GetPickableRandom(string uid)
		{
			return _generators.Single(x => x.Uid == uid);
		}
	}
}
