/*
 * Unity asset describing in-app purchases. It holds a flat array of IAPItem records plus
 * references to the market uid, goods, subscription and product databases. Lookups by uid scan the
 * array linearly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Merchant;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Acme.Market
{
	// ReSharper disable once InconsistentNaming
	[Serializable, PublicAPI]
	public class IAPItem
	{
		public string Uid;
		public string Icon_id;
		public string name_lang_key;
		public string Text;
		public string android_product_id;
		public string ios_product_id;
		public float inapp_cost;
		public bool consumable;
		public List<Valuable> Rewards;
		public IAPsType Type;
	}
	
	[CreateAssetMenu(menuName = "IAPs/DataBase", fileName = "IAPsDataBase")]
	public class IAPsDataBase : ScriptableObject
	{	
		public MarketUidsDataBase MarketUids;
		public GoodsDataBase GoodsList;
		public SubscriptionsDataBase SubscriptionUids;
		public Products Products;

		[FormerlySerializedAs("_iaps")] [SerializeField] private IAPItem[] _iaps;

		public IAPItem[] GetAll()
		{
			return _iaps;
		}
		
		public IAPItem Get(string uid)
		{
			// SingleOrDefault returns null when no item matches and throws if two items share the
			// uid.
			return _iaps.SingleOrDefault(f => f.Uid == uid);
		}
		
		/// <summary>
		/// Returns the index of the first item whose Uid matches. If none matches, it logs an error
		/// and returns -1, so callers must check the result before indexing.
		/// </summary>
		public int GetIndex(string uid)
		{
			for(var i = 0; i < _iaps.Length; i++)
			{
				if(_iaps[i].Uid == uid)
				{
					return i;
				}
			}
			
			Debug.LogError("[Raft] Покупка не найдена!");
			return -1;
		}
	}
}
