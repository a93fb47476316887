/*
 * Asset that maps shop uids to an offer icon and a window prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DefaultNamespace.TimeOffers
{
	[CreateAssetMenu(menuName = "IAPs/TimeOffersGraphics",fileName = "TimeOffersGraphics")]
	public class TimeOffersGraphics : ScriptableObject
	{
		[Serializable]
		public class TimeOfferGraphic
		{
			public string ShopUid;
			public string Icon;
			public TimeOfferWindow Window;
		}
	
		[SerializeField]
		private List<TimeOfferGraphic> _data;

		public TimeOfferGraphic Get(string uid)
		{
			// An unknown uid logs an error and falls back to the first entry, so the list must not
			// be empty.
			var p = _data.Find(x => x.ShopUid == uid);
			if (p == null)
			{
				Debug.LogError("не найдено подходящей графики для оффера "+uid);
				return _data[0];
			}
			
			return p;
		}
	}
}
