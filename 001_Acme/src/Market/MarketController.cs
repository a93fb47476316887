/*
 * Bridges game-side Goods and Subscription definitions to a platform store provider, mapping each
 * one to a MarketUid through the uid database. Purchases are tracked in a dictionary of pending
 * callbacks keyed by that MarketUid; the store's bought, failed and deferred events look up the
 * key, answer the caller and drop the entry. Buying, restoring and reading live prices all require
 * a successful Initialize first. Until then, prices fall back to the values stored in the
 * databases.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Product = UnityEngine.Purchasing.Product;

namespace Acme.Market
{
	public class MarketController : IMarketController
	{
		/// <summary>
		/// Raised with the MarketUid of an awaited purchase that succeeded, before the caller's
		/// callback runs.
		/// </summary>
		public event TakeSignature OnInventoryTake;

		private readonly MarketUidsDataBase _uids;
		private readonly GoodsDataBase _goods;
		private readonly SubscriptionsDataBase _subscriptions;

		private readonly IStoreProvider _store;
		private readonly IValidationProvider _validationProvider;

		/// <summary>
		/// This is a set, so registering the same delegate twice still calls it only once.
		/// Listeners added after initialization are not called for the earlier result.
		/// </summary>
		private readonly HashSet<Action<bool>> _onInitialize;
		/// <summary>
		/// Holds one pending callback per MarketUid. MarketUid does not override equality, so
		/// entries match by instance, as stored in the uid database.
		/// </summary>
		private readonly Dictionary<MarketUid, Action<Response>> _await;
		/// <summary>
		/// Caches store subscription info per Subscription after the first query that succeeds.
		/// </summary>
		private readonly Dictionary<Subscription, SubscriptionInfo> _subInfo;

		private readonly Dictionary<string, Product> _restored;

		private bool _isStoreInitialized;

		public MarketController(MarketUidsDataBase uids, GoodsDataBase goods, SubscriptionsDataBase subscriptions,
			IStoreProvider store, IValidationProvider validationProvider)
		{
			_uids = uids;
			_store = store;
			_goods = goods;
			_subscriptions = subscriptions;
			_validationProvider = validationProvider;
			_onInitialize = new HashSet<Action<bool>>();
			_subInfo = new Dictionary<Subscription, SubscriptionInfo>();
			_await = new Dictionary<MarketUid, Action<Response>>();
			_restored = new Dictionary<string, Product>();
		}

		public void Initialize()
		{
			D.Log("[Unity] MarketController: Initialize: Start Initialize:");

			// Returns early only after a successful initialization. After a failure the flag stays
			// false, so calling again retries the store.
			if(_isStoreInitialized)
			{
				return;
			}

			_isStoreInitialized = false;

			// The store reports back through these four callbacks. OnInitialize stores the result
			// in the flag and then notifies every listener.
			_store.Initialize(OnInitialize, OnBought, OnBoughtFail, OnDeferred);
		}

		private void OnInitialize(bool success)
		{
			D.Log("[Unity] MarketController: OnInitialize: success = ", success);
			_isStoreInitialized = success;

			foreach(var action in _onInitialize)
			{
				action(success);
			}
		}

		public void ListenInitialize(Action<bool> onInitialize)
		{
			D.Log("[Unity] MarketController: ListenInitialize: ");
			_onInitialize.Add(onInitialize);
		}

		private void OnDeferred(MarketUid uid)
		{
			D.Log("[Unity] MarketController: OnDeferred: uid = ", uid.Uid);
			// Events for products that nobody is awaiting are ignored.
			if(!_await.ContainsKey(uid))
			{
				return;
			}

			D.Log("[Unity] MarketController: OnDeferred: Complete deferred purchase");
			// Answers the waiting caller once and then forgets it. A later event for the same
			// product is ignored unless Buy registers again.
			_await[uid](Response.Deferred);
			_await.Remove(uid);
		}

		private void OnBoughtFail(MarketUid uid)
		{
			D.Log("[Unity] MarketController: OnBoughtFail: uid = ", uid.Uid);
			if(!_await.ContainsKey(uid))
			{
				return;
			}

			D.Log("[Unity] MarketController: OnBoughtFail: Complete failed purchase");
			_await[uid](Response.Failed);
			_await.Remove(uid);
		}

		private void OnBought(MarketUid uid, Product product)
		{
			D.Log("[Unity] MarketController: OnBought: uid = ", uid.Uid, ", product = ", product.definition.id, ", transactionId = ", product.transactionID);
			D.Log("[Unity] MarketController: OnBought: Editor: Contains in await uid = ", uid.Uid, " : ", _await.ContainsKey(uid));

			// Purchases that nobody is awaiting are only logged here. They raise no inventory
			// event, call no callback and are not passed to CompleteProduct.
			if(_await.ContainsKey(uid))
			{
				D.Log("[Unity] MarketController: OnBought: Editor complete");

				// The order matters. The inventory event grants the reward before the caller hears
				// Ok, and the store is told the product is complete only after both.
				if(OnInventoryTake != null)
				{
					OnInventoryTake.Invoke(uid);
				}

				_await[uid](Response.Ok);
				_store.CompleteProduct(product);
				_await.Remove(uid);
			}
		}

		private void OnRestoreValidationComplete(Product product, ResponseJson response)
		{
			D.Log("[Unity] MarketController: OnRestoreValidationComplete: Validate complete: product = ", product.definition.id, ", IsResponseNotEmpty = ", response.IsResponseNotEmpty);

			if(response.IsResponseNotEmpty && response.IsPurchaseValid)
			{
				D.Log("[Unity] MarketController: OnRestoreValidationComplete: Purchase id Valid: product = ", product.definition.id);
			}

			// Drops any restored product kept under this transaction id, whether or not validation
			// passed.
			_restored.Remove(product.transactionID);
		}

		private void OnBoughtCompleteValidation(Product product, ResponseJson response)
		{
			D.Log("[Unity] MarketController: OnBoughtCompleteValidation: ");
			MarketUid uid = _uids.ByProduct(product.definition.id);

			// Maps the validation response to a result. A missing product or transaction id gives
			// SelfValidaitionError, ids present but not valid give Failed, and anything else gives
			// Ok.
			_await[uid]
				(
					!response.IsResponseNotEmpty
						? Response.SelfValidaitionError
						: !response.IsPurchaseValid
						? Response.Failed
						: Response.Ok
				);
			
			_await.Remove(uid);
		}

		public void Buy(string uid, Action<Goods, Response> onComplete)
		{
			// First throws if no Goods has this uid.
			var purchase = _goods.All.First(x => x.Uid == uid);
			Buy(purchase, onComplete);
		}

		public void Buy(Goods goods, Action<Goods, Response> onComplete)
		{
			D.Log("[Unity] MarketController: Buy: isInit = ", _isStoreInitialized, ", canBuy = ", CanBuy(goods));

			if(!_isStoreInitialized && !CanBuy(goods))
			{
				onComplete(goods, Response.InternalError);
				return;
			}

			MarketUid platformId = _uids.Get(goods.Uid);

			// A pending callback for the same product is replaced without being called, so only
			// the latest caller hears the outcome.
			if(_await.ContainsKey(platformId))
			{
				_await.Remove(platformId);
			}

			// Wraps the caller's callback, because store events carry only the MarketUid and the
			// wrapper can still report the Goods.
			_await.Add(platformId, result => onComplete(goods, result));
			
			_store.Buy(platformId);
		}

		public void Subscribe(string uid, Action<Subscription, Response> onComplete)
		{
			var subscription = _subscriptions.All.First(x => x.Uid == uid);
			Subscribe(subscription, onComplete);
		}

		/// <summary>
		/// Follows the same path as Buy. A success therefore also raises OnInventoryTake and
		/// completes the product in OnBought.
		/// </summary>
		public void Subscribe(Subscription subscription, Action<Subscription, Response> onComplete)
		{
			D.Log("[Unity] MarketController: Subscribe: isInit = ", _isStoreInitialized, ", canBuy = ", CanBuy(subscription));

			if(!_isStoreInitialized && !CanBuy(subscription))
			{
				onComplete(subscription, Response.InternalError);
				return;
			}

			MarketUid platformId = _uids.Get(subscription.Uid);

			if(_await.ContainsKey(platformId))
			{
				_await.Remove(platformId);
			}

			_await.Add(platformId, result => onComplete(subscription, result));
			_store.Buy(platformId);
		}

		public bool CanBuy(Goods goods)
		{
			// Returns false until the store has initialized. After that, the provider decides for
			// the mapped MarketUid.
			return _isStoreInitialized && _store.CanBuy(_uids.Get(goods.Uid));
		}

		public bool CanBuy(Subscription subscription)
		{
			return _isStoreInitialized && _store.CanBuy(_uids.Get(subscription.Uid));
		}

		public void Restore()
		{
			D.Log("[Unity] MarketController: Restore: Start Restore, isInit = ", _isStoreInitialized);

			// Does nothing before initialization. The store's completion callback is ignored.
			if(!_isStoreInitialized)
			{
				return;
			}
			
			_store.Restore(b =>
			{
				//Empty
			});
		}

		/// <summary>
		/// After initialization this returns the store's localized string. Before it, it returns
		/// the MarketUid price in invariant culture plus " $", so 4.99 gives "4.99 $".
		/// </summary>
		public string Price(string uid)
		{
			return _isStoreInitialized 
				? _store.GetMetaData(_uids.Get(uid)).localizedPriceString 
				: _uids.Get(uid).Price.ToString(CultureInfo.InvariantCulture) + " $";
		}

		/// <summary>
		/// The fallback here uses the Goods' own price rather than the MarketUid price used by the
		/// string overload.
		/// </summary>
		public string Price(Goods goods)
		{
			return _isStoreInitialized 
				? _store.GetMetaData(_uids.Get(goods.Uid)).localizedPriceString 
				: goods.Price.ToString(CultureInfo.InvariantCulture) + " $";
		}

		public string Price(Subscription sub)
		{
			return _isStoreInitialized ? _store.GetMetaData(_uids.Get(sub.Uid)).localizedPriceString : sub.Price.ToString(CultureInfo.InvariantCulture) + " $";
		}

		public string CurrencyCode(Goods goods)
		{
			// Before initialization this returns the literal "$", not an ISO code.
			return _isStoreInitialized ? _store.GetMetaData(_uids.Get(goods.Uid)).isoCurrencyCode : "$";
		}

		public string CurrencyCode(Subscription sub)
		{
			return _isStoreInitialized ? _store.GetMetaData(_uids.Get(sub.Uid)).isoCurrencyCode : "$";
		}

		public string LocalizedCurrency(Goods goods)
		{
			// Strips digits, dots, commas and whitespace from the localized price, leaving only
			// the currency symbol, so "4,99 €" becomes "€".
			return _isStoreInitialized
				? Regex.Replace(_store.GetMetaData(_uids.Get(goods.Uid)).localizedPriceString, @"[\d\.\,\s]", string.Empty)
				: "$";
		}

		public string LocalizedCurrency(Subscription sub)
		{
			return _isStoreInitialized
				? Regex.Replace(_store.GetMetaData(_uids.Get(sub.Uid)).localizedPriceString, @"[\d\.\,\s]", string.Empty)
				: "$";
		}

		public decimal PriceDecimal(Goods goods)
		{
			// Before initialization the float price is converted to decimal.
			return _isStoreInitialized ? _store.GetMetaData(_uids.Get(goods.Uid)).localizedPrice : (decimal)goods.Price;
		}

		public decimal PriceDecimal(Subscription sub)
		{
			// Subscriptions have no fallback here, so this returns zero until the store is
			// initialized.
			return _isStoreInitialized ? _store.GetMetaData(_uids.Get(sub.Uid)).localizedPrice : decimal.Zero;
		}

		public SubscriptionInfo GetSubscriptionData(string uid, Action<Subscription, Response> onComplete = null)
		{
			Subscription subscription = _subscriptions.Get(uid);
			return GetSubscriptionData(subscription, onComplete);
		}

		/// <summary>
		/// A cached entry is returned without calling onComplete. Otherwise the store is queried,
		/// and the info is cached only when both info and product come back, answering Ok. Before
		/// initialization or on a failed query, it answers InternalError and returns null.
		/// </summary>
		public SubscriptionInfo GetSubscriptionData(Subscription subscription, Action<Subscription, Response> onComplete)
		{
			D.Log("[Unity] MarketController: GetSubscriptionData: Start isInit = ", _isStoreInitialized);

			if(!_isStoreInitialized)
			{
				onComplete?.Invoke(subscription, Response.InternalError);
				return null;
			}

			D.Log("[Unity] MarketController: GetSubscriptionData: Contains uid = ", subscription.Uid, " : ", _subInfo.ContainsKey(subscription));

			if(_subInfo.ContainsKey(subscription))
			{
				return _subInfo[subscription];
			}

			Product product;
			SubscriptionInfo info = _store.GetSubscriptionData(_uids.Get(subscription.Uid), out product);

			D.Log("[Unity] MarketController: GetSubscriptionData: Info == null : ", info == null, ", product == null : ", product == null);
			if(info == null || product == null)
			{
				onComplete?.Invoke(subscription, Response.InternalError);
				return null;
			}

			D.Log("[Unity] MarketController: GetSubscriptionData: Start validation");

			_subInfo.Add(subscription, info);
			onComplete?.Invoke(subscription, Response.Ok);

			return info;
		}
		
		public bool IsSubscriptionEnabled(string uid, Action<Subscription, Response> onComplete = null)
		{
			Subscription subscription = _subscriptions.Get(uid);
			return IsSubscriptionEnabled(subscription, onComplete);
		}

		public bool IsSubscriptionEnabled(Subscription subscription, Action<Subscription, Response> onComplete)
		{
			SubscriptionInfo info = GetSubscriptionData(subscription, onComplete);
			
			// Counts as enabled only when subscribed is True and expired is anything other than
			// True. A store that cannot report expiry therefore still yields true.
			bool result = info != null && info.isSubscribed() == Result.True && info.isExpired() != Result.True;
			
			D.Log("[Unity] MarketController: IsSubscriptionEnabled: sub = ", subscription.Uid, " result = ", result);
			return result;
		}
	}
}
