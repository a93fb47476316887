/*
 * Links a game uid to per-platform store product ids and a fallback price. The store-facing id is
 * read through PlatformUid.
 */
using System;
using System.Linq;
using Acme.Merchant;
using UnityEngine;

namespace Acme.Market
{
	[Serializable]
	public class MarketUid : IUnique
	{
		[SerializeField] private string _uid;
		[SerializeField] private PlatformUid[] _market;
		[SerializeField] private float _price;
		
		public MarketUid(string uid, PlatformUid[] market, float price)
		{
			_uid = uid;
			_market = market;
			_price = price;
		}

		public string Uid => _uid;
		public float Price => _price;
		public PlatformUid[] Market => _market;

		/// <summary>
		/// Always searches for the Android entry and returns its id, or null when the array has
		/// none.
		/// </summary>
		public string PlatformUid
		{
			get
			{
				MarketPlatform platform = MarketPlatform.None;
				platform = MarketPlatform.Android;

				PlatformUid value = _market.FirstOrDefault(x => x.Platform.Equals(platform));

				return value == null ? null : value.Uid;
			}
		}
	}
}
