/*
 * Asset with the starting belt and backpack ingredients and the starting dublon count, exposed
 * through read-only properties.
 */
using UnityEngine;
using Zenject;

using Things.Models;


namespace Survival.Models {
	[CreateAssetMenu(menuName = "Survival/StartIngridients", fileName = "StartIngridients")]
	public class StartIngridients : ScriptableObject
	{
		[SerializeField] Ingredient[] _belt;
		[SerializeField] Ingredient[] _backpack;
		[SerializeField] int _startDublons;
		public Ingredient[] Belt{get{return _belt;}}
		public Ingredient[] Backpack{get{return _backpack;}}
		public int StartDublons{get{return _startDublons;}}
	}
}
