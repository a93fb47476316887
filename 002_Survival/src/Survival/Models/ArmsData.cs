/*
 * Asset holding an array of Tools; Get returns the one whose Name matches, throwing if none or
 * several match.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Models
{
	[CreateAssetMenu(menuName = "Survival/ArmsData", fileName = "ArmsData")]
	public class ArmsData : ScriptableObject
	{
		[FormerlySerializedAs("list")]
		public Tools[] List;

		public Tools Get(string name)
		{
			return List.Single(x => x.Name == name);
		}
	}
}
