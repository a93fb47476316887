/*
 * Serializable subscription definition: a uid mapped to a store product, plus a price shown before
 * the store initializes.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Acme.Market
{
	[Serializable, PublicAPI]
	public class Subscription : Acme.Merchant.IUnique
	{
		[SerializeField] private string _uid;
		[SerializeField] private float _price;

		public Subscription(string uid, float price)
		{
			_uid = uid;
			_price = price;
		}

		public string Uid => _uid;
		public float Price => _price;
	}
}
