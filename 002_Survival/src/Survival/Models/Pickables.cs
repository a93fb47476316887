/*
 * Asset lookup of fixed Pickable sources by uid; it returns null when none matches and throws on
 * duplicates.
 */
using System.Linq;
using UnityEngine;
using Acme.Cloud.DataService.Interfaces;

namespace Survival.Models
{
	[CreateAssetMenu(menuName = "Pickables", fileName = "Pickables", order = 0)]
	public class Pickables : ScriptableObject
	{
		[SerializeField] private Pickable[] _pickables;

		public IPickable Get(string uid)
		{
			return _pickables.SingleOrDefault(x => x.Uid == uid);
		}
	}
}
