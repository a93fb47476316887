/*
 * Goods are bought, and subscriptions taken, either by uid string or by their model object. Each
 * call gets a callback with the item and a Response. Price, currency and subscription queries come
 * in the same pairs. TakeSignature is the handler type of OnInventoryTake.
 */
using System;
using UnityEngine.Purchasing;
using Product = UnityEngine.Purchasing.Product;

namespace Acme.Market
{
	/// <summary>
	/// Receives the store id of the taken goods, not a Goods object.
	/// </summary>
	public delegate void TakeSignature(MarketUid uid);

	/// <summary>
	/// Real-money purchases; bought goods are announced through OnInventoryTake.
	/// </summary>
	public interface IMarketController
	{
		event TakeSignature OnInventoryTake;

		void Initialize();
		void ListenInitialize(Action<bool> onInitialize);
		void Buy(string uid, Action<Goods, Response> onComplete);
		void Buy(Goods goods, Action<Goods, Response> onComplete);
		void Subscribe(string uid, Action<Subscription, Response> onComplete);
		void Subscribe(Subscription subscription, Action<Subscription, Response> onComplete);
		bool CanBuy(Goods goods);
		bool CanBuy(Subscription subscription);
		void Restore();
		string Price(string uid);
		string Price(Goods goods);
		string Price(Subscription sub);
		string CurrencyCode(Goods goods);
		string CurrencyCode(Subscription sub);
		string LocalizedCurrency(Goods goods);
		string LocalizedCurrency(Subscription sub);
		decimal PriceDecimal(Goods goods);
		decimal PriceDecimal(Subscription sub);
		/// <summary>
		/// On the uid overloads the callback is optional. On the object overloads it must be
		/// passed.
		/// </summary>
		SubscriptionInfo GetSubscriptionData(string uid, Action<Subscription, Response> onComplete = null);
		SubscriptionInfo GetSubscriptionData(Subscription subscription, Action<Subscription, Response> onComplete);
		bool IsSubscriptionEnabled(string uid, Action<Subscription, Response> onComplete = null);
		bool IsSubscriptionEnabled(Subscription subscription, Action<Subscription, Response> onComplete);
	}
}
