/*
 * Store calls keyed by MarketUid. Initialize takes the callbacks for every purchase outcome at
 * once. CompleteProduct takes back a Product, such as one given to onBought.
 */
using System;
using UnityEngine.Purchasing;
using Product = UnityEngine.Purchasing.Product;

namespace Acme.Market
{
	/// <summary>
	/// The store SDK as MarketController uses it.
	/// </summary>
	public interface IStoreProvider
	{
		void Initialize(Action<bool> onInitialize, Action<MarketUid, Product> onBought, Action<MarketUid> onFailed,
			Action<MarketUid> onDeferred);
		void Buy(MarketUid uid);
		bool CanBuy(MarketUid uid);
		void CompleteProduct(Product product);
		void Restore(Action<bool> onComplete);
		ProductMetadata GetMetaData(MarketUid uid);
		/// <summary>
		/// Also gives back, through the out parameter, the Product behind the subscription.
		/// </summary>
		SubscriptionInfo GetSubscriptionData(MarketUid uid, out Product product);
	}
}
