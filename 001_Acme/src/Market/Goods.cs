/*
 * Serializable description of a store item: its uid, a fallback price, the valuables granted on
 * purchase, and whether it can be bought repeatedly.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using Acme.Merchant;

namespace Acme.Market
{
	[Serializable, PublicAPI]
	public class Goods : IUnique
	{
		[SerializeField] private string _uid;

		[SerializeField] private float _price;
		[SerializeField] private Valuable[] _reward;
		/// <summary>
		/// Entries created by Unity serialization start as consumable. When the constructor is
		/// used, its argument replaces this default.
		/// </summary>
		[SerializeField] private bool _consumable = true;

		public Goods(string uid, float price, bool consumable, Valuable[] reward)
		{
			_uid = uid;
			_price = price;
			_consumable = consumable;
			_reward = reward;
		}

		public string Uid => _uid;
		public Valuable[] Reward => _reward;
		public float Price => _price;
		public bool Consumable => _consumable;
	}
}
