/*
 * Stores item counts in a data service under keys built from the product uid. It saves after every
 * change and notifies the triggers registered for that product. It also listens to the market
 * controller's OnInventoryTake event and grants the matching Goods' reward. Counts read as zero
 * when no key exists.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Acme.Cloud.DataService.Interfaces;
using Acme.Market;

namespace Acme.Merchant
{
	[PublicAPI]
	public class MerchantInventory
	{
		/// <summary>
		/// Pairs a product with a callback. Announce and RemoveTrigger match triggers by product
		/// uid, not by instance.
		/// </summary>
		public class Trigger
		{
			public Product Target;
			public Action<Product, int> Callback;
		}

		private readonly IGet<Product> _products;
		private readonly IDataService _dataService;
		private readonly GoodsDataBase _goodsDataBase;

		private readonly List<Trigger> _triggers = new List<Trigger>();

		public MerchantInventory(Products products, IDataService dataService, GoodsDataBase goodsDataBase, IMarketController marketController)
		{
			_products = products;
			_dataService = dataService;
			_goodsDataBase = goodsDataBase;

			marketController.OnInventoryTake += OnInventoryTake;
		}

		private void OnInventoryTake(MarketUid uid)
		{
			Goods goods = _goodsDataBase.Get(uid.Uid);

			if(goods == null)
			{
				return;
			}

			// Consumable goods always grant the reward. Non-consumable goods grant it only while
			// the product sharing the goods' uid has a count of zero.
			if(goods.Consumable || !Has(_products.Get(goods.Uid)))
			{
				Give(goods.Reward);
			}
		}

		public Product Find(string uid)
		{
			return _products.Get(uid);
		}
		
		public void Give(Product product, int quantity)
		{
			// Non-positive quantities are ignored, with no save and no announcement.
			if(quantity <= 0)
			{
				return;
			}

			// For example, holding 3 and giving 5 stores 8 and announces 8 to the triggers.
			int count = _dataService.GetInt(Uid(product), 0);
			_dataService.SetInt(Uid(product), quantity + count);
			_dataService.Save();

			Announce(product, quantity + count);
		}
		
		public bool Take(Product product, int quantity)
		{
			// Fails without any change for non-positive quantities or when fewer than requested
			// are held, so Take itself never drives a count below zero.
			if(quantity <= 0 || Count(product) < quantity)
			{
				return false;
			}

			int result = _dataService.GetInt(Uid(product), 0) - quantity;
			_dataService.SetInt(Uid(product), result);
			_dataService.Save();
			
			Announce(product, result);

			return true;
		}
		
		public void Give([NotNull] Valuable[] valuables)
		{
			foreach(Valuable valuable in valuables)
			{
				Give(valuable.Product, valuable.Amount);
			}
		}

		public bool Take([NotNull] Valuable[] valuables)
		{
			bool result = true;
			
			foreach(Valuable valuable in valuables)
			{
				result = Take(valuable.Product, valuable.Amount);
			}

			return result;
		}

		public int Count(Product product)
		{
			return _dataService.GetInt(Uid(product), 0);
		}

		public bool Has(Product product)
		{
			return Count(product) > 0;
		}

		public bool Contains(Product product)
		{
			// True when the key exists, even if the stored count is zero.
			return _dataService.Has(Uid(product));
		}
		
		/// <summary>
		/// Writes the value exactly as given, without the checks that Give and Take make, then
		/// saves and announces it.
		/// </summary>
		public void Set(Product product, int quantity)
		{
			_dataService.SetInt(Uid(product), quantity);
			_dataService.Save();
			
			Announce(product, quantity);
		}

		/// <summary>
		/// For example, uid gold becomes the key acme.merchant.gold.
		/// </summary>
		private static string Uid(Product product)
		{
			return "acme.merchant." + product.Uid;
		}
		
		public void Announce(Product product, int amount)
		{
			for(int i = 0; i < _triggers.Count; i++)
			{
				if(_triggers[i].Target.Uid == product.Uid)
				{
					_triggers[i].Callback(product, amount);
				}
			}
		}

		public void AddTrigger(Product product, Action<Product, int> callback)
		{
			_triggers.Add(new Trigger { Target = product, Callback = callback});
		}

		public void RemoveTrigger(Product product, Action<Product, int> callback)
		{
			// Removes every trigger that has the same product uid and an equal delegate.
			_triggers.RemoveAll(x => x.Target.Uid == product.Uid && x.Callback == callback);
		}
	}
}
