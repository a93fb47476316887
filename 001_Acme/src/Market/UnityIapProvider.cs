/*
 * Connects Unity IAP to the game. Initialize registers priced goods and all subscriptions with the
 * store. OnInitialized keeps the controller and syncs owned non-consumables into the merchant
 * inventory. Buy or Subscribe starts a purchase, and its result comes back through ProcessPurchase
 * or OnPurchaseFailed. Pending uids wait in _awaitGoods and _awaitSubscribtions until the store
 * reports a matching product id, and then the callbacks set by Listen receive the MarketUid.
 * _onReturn and _onFail hold a single purchase's callbacks, so starting a second purchase replaces
 * those of the first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Acme.Analytics;
using Acme.Merchant;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Purchasing;
using Product = UnityEngine.Purchasing.Product;

// ReSharper disable PossibleMultipleEnumeration

namespace Acme.Market
{
    public class UnityIapProvider : IStoreListener, IMarketProvider, IStoreProvider
    {
        /// <summary>
        /// Gets the uid of each finished goods purchase, including purchases matched only through
        /// _uids and not the wait list.
        /// </summary>
        [CanBeNull]
        private Action<MarketUid> _onCompleteGoods;
        [CanBeNull]
        private Action<MarketUid> _onCompleteSubscribtion;

        private IStoreController _storeController;	
        private IExtensionProvider _storeExtensionProvider;

        private readonly GoodsDataBase           _goods;
        private readonly SubscriptionsDataBase   _subscribtions;
        // Injected after construction: the inventory waits on MarketController, which waits on
        // this store.
        [Zenject.Inject]
        private MerchantInventory                _inventory;

        /// <summary>
        /// ProcessPurchase removes an entry when a purchase with its platform id arrives.
        /// </summary>
        private readonly List<MarketUid> _awaitGoods         = new List<MarketUid>();
        private readonly List<MarketUid> _awaitSubscribtions = new List<MarketUid>();

        private readonly MarketUidsDataBase _uids;

        private readonly AnalyticsManager _analytics;

        /// <summary>
        /// Set by Buy and invoked after every processed or failed purchase.
        /// </summary>
        private Action _onReturn;
        private Action _onFail;

        public UnityIapProvider(
            MarketUidsDataBase uids, 
            GoodsDataBase      goods, 
            SubscriptionsDataBase subscribtions, 
            AnalyticsManager   analytics)
        {
            _uids         = uids;
            _goods        = goods;
            _subscribtions= subscribtions;
            _analytics    = analytics;
        }

        public void Listen(Action<MarketUid> onGoods, Action<MarketUid> onSubscribtion)
        {
            _onCompleteGoods  = onGoods;
            _onCompleteSubscribtion = onSubscribtion;
        }

        public void Unlisten()
        {
            _onCompleteGoods  = null;
            _onCompleteSubscribtion = null;
        }

        /// <summary>
        /// Goods priced 0 or less, or with no MarketUid, are left out. Subscriptions go in without
        /// that null check, so each one needs a uid. The store answers later through OnInitialized
        /// or OnInitializeFailed.
        /// </summary>
        public void Initialize()
        {
            // IsInitialized turns true only in OnInitialized.
            if (IsInitialized) return;

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            foreach (var good in _goods.All.ToList().FindAll(x => x.Price > 0f))
            {
                var uid = _uids.Get(good.Uid);

                if (uid != null)
                    builder.AddProduct(uid.PlatformUid, good.Consumable
                        ? ProductType.Consumable
                        : ProductType.NonConsumable);
            }

            foreach (var subscribtion in _subscribtions.All)
            {
                builder.AddProduct(_uids.Get(subscribtion.Uid).PlatformUid, ProductType.Subscription);
            }

            UnityPurchasing.Initialize(this, builder);		
        }

        #region IStoreProvider

        private Action<bool> _onInitialize;
        private Action<MarketUid> _onStoreFailed;

        /// <summary>
        /// Serves MarketController: bought goods and subscriptions come back with their store
        /// product, a failed purchase with its uid.
        /// </summary>
        public void Initialize(Action<bool> onInitialize, Action<MarketUid, Product> onBought,
            Action<MarketUid> onFailed, Action<MarketUid> onDeferred)
        {
            _onInitialize = onInitialize;
            _onStoreFailed = onFailed;
            // The Product is looked up when a purchase completes, after OnInitialized has set
            // _storeController, and goods and subscriptions both reach onBought.
            Action<MarketUid> bought = uid => onBought(uid, _storeController.products.WithID(uid.PlatformUid));
            Listen(bought, bought);
            Initialize();
        }

        public void Buy(MarketUid uid)
        {
            // A uid with no subscription record takes the goods path with no onReturn. A
            // subscription sets _onFail first, because Subscribe itself takes no fail callback.
            if (_subscribtions.Get(uid.Uid) == null)
            {
                Buy(uid, null, () => _onStoreFailed?.Invoke(uid));
                return;
            }

            _onFail = () => _onStoreFailed?.Invoke(uid);
            Subscribe(uid);
        }

        public bool CanBuy(MarketUid uid)
        {
            var product = IsInitialized ? _storeController.products.WithID(uid.PlatformUid) : null;
            return product != null && product.availableToPurchase;
        }

        public void CompleteProduct(Product product)
        {
            _storeController.ConfirmPendingPurchase(product);
        }

        /// <summary>
        /// Owned non-consumables come back with the store's initialization (OnInitialized), so a
        /// restore succeeds when the store is up.
        /// </summary>
        public void Restore(Action<bool> onComplete)
        {
            // Restore only logs when the store is down, so the reported result is simply whether
            // the store is up.
            Restore();
            onComplete(IsInitialized);
        }

        public ProductMetadata GetMetaData(MarketUid uid)
        {
            return _storeController.products.WithID(uid.PlatformUid).metadata;
        }

        public SubscriptionInfo GetSubscriptionData(MarketUid uid, out Product product)
        {
            // Until the store is up, both product and the result are null. A product without a
            // receipt comes back in product but gives null info.
            product = IsInitialized ? _storeController.products.WithID(uid.PlatformUid) : null;
            if (product == null || !product.hasReceipt)
                return null;

            return new UnityEngine.Purchasing.SubscriptionManager(product, null).getSubscriptionInfo();
        }

        #endregion

        #region store

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            _storeExtensionProvider = extensions; 
            // The init callback runs before the inventory sync below, so its handler sees the
            // inventory before any receipts are applied.
            _onInitialize?.Invoke(true);
            
            foreach (var product in controller.products.all)
            {
                if (product.definition.type != ProductType.NonConsumable) continue;

                // Every non-consumable product id must have a MarketUid, because its Uid is read
                // with no null check.
                var marketUid = _uids.ByProduct(product.definition.id);
                var product2  = _inventory.Find(marketUid.Uid);

                // Count becomes 1 if the inventory already had the item or the store holds a
                // receipt, and 0 otherwise. A receipt can grant an item but never removes one.
                _inventory.Set(product2, _inventory.Has(product2) || product.hasReceipt ? 1 : 0);
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            D.Error("IAP Error: ", error);
            _onInitialize?.Invoke(false);
        }

        /// <summary>
        /// Matches in order: awaited goods, then awaited subscriptions, then any known MarketUid
        /// with the product id, which is handled as goods. That last case covers purchases the
        /// store delivers without a Buy here. All three branches return Complete, and an unknown id
        /// returns Pending so the store keeps the transaction.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            var purchaseProductId = args.purchasedProduct.definition.id;

            foreach (var marketUid in _awaitGoods)
            {
                if (marketUid.PlatformUid == purchaseProductId)
                {
                    _onCompleteGoods?.Invoke(marketUid);
                    // Removing an item inside foreach works only because the method returns right
                    // after; continuing the loop would throw.
                    _awaitGoods.Remove(marketUid);
                    
                    SendAnalytics(marketUid, args);

                   	_storeController.ConfirmPendingPurchase(args.purchasedProduct);
                    _onReturn?.Invoke();

                    return PurchaseProcessingResult.Complete;
                }
            }

            foreach (var marketUid in _awaitSubscribtions)
            {
                if (marketUid.PlatformUid == purchaseProductId)
                {
                    _onCompleteSubscribtion?.Invoke(marketUid);
                    _awaitSubscribtions.Remove(marketUid);
                    
                    SendAnalytics(marketUid, args);
                    
                    _onReturn?.Invoke();

                    return PurchaseProcessingResult.Complete;
                }
            }

            var predicateUid = _uids.All.FirstOrDefault(x => x.PlatformUid == purchaseProductId);

            if (predicateUid != null)
            {
                _onCompleteGoods?.Invoke(predicateUid);
                SendAnalytics(predicateUid, args);
                _onReturn?.Invoke();
                return PurchaseProcessingResult.Complete;
            }

            Debug.LogError($"No marketuid for \"{purchaseProductId}\"");
            _onReturn?.Invoke();

            return PurchaseProcessingResult.Pending;
        }
        
        private void SendAnalytics(MarketUid uid, PurchaseEventArgs args)
        {

			// AppsFlyerAnalytics
			var dicattr = new Dictionary<string, object>
			{
				{"af_currency", CurencyCode(uid)},
				{"af_revenue", Price(uid)},
				{"af_quantity", "1"},
			};
			
			// The event name carries currency and localized price, e.g. code USD and price "$0.99"
			// give af_purchase_USD_$0.99.
			_analytics.Event($"af_purchase_{CurencyCode(uid)}_{Price(uid)}", dicattr);
        }

        private bool Validate(PurchaseEventArgs args)
        {
            return false;

        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // _onReturn runs before _onFail, both taken from the latest purchase that set them.
            _onReturn?.Invoke();
            _onFail?.Invoke();
        }

        private bool IsInitialized =>
            _storeController != null &&
            _storeExtensionProvider != null;

        #endregion

        #region castomer.API

        public void Buy(MarketUid uid, Action onReturn, Action onFail = null)
        {
            // onFail fires at once when the store is down or the product is unknown or
            // unavailable. Otherwise the outcome arrives later through ProcessPurchase or
            // OnPurchaseFailed.
            if (IsInitialized)
            {
                _onFail = onFail;

                _awaitGoods.Add(uid);

                var product = _storeController.products.WithID(uid.PlatformUid);

                if (product != null && product.availableToPurchase)
                {
                    _onReturn = onReturn;
                    _storeController.InitiatePurchase(product);
                }
                else
                {
                    onFail?.Invoke();
                }

            }
            else
            {
                onFail?.Invoke();
            }
        }

        public void Subscribe(MarketUid uid)
        {
            _awaitSubscribtions.Add(uid);

            // Unlike Buy, this reads _storeController without checking IsInitialized, so the store
            // must be up first.
            var product = _storeController.products.WithID(uid.PlatformUid);
            _storeController.InitiatePurchase(product);
        }

        public void Restore()
        {
            // Owned items come back through OnInitialized, so this only reports a store that isn't
            // up.
            if (!IsInitialized)
            {
                Debug.LogError("RestorePurchases FAIL. Not initialized.");
                return;
            }
        }

        [System.Serializable]
        public class JsonPayload
        {
            public string PurchaseToken;
        }

        [System.Serializable]
        public class JsonReceipt
        {
            public string Store;
            public string TransactionID;
            public string Payload;
        }

        public string Price(MarketUid uid)
        {		
            // Before the store is up, gives "$" followed by the configured price; free items give
            // "0".
            if (!IsInitialized)
                return "$" + uid.Price;

            if (uid.Price <= 0) return "0";

            return _storeController.products.WithStoreSpecificID(uid.PlatformUid).metadata.localizedPriceString;
        }

        public decimal PriceDecimal(MarketUid uid)
        {
            if (!IsInitialized)
                return (decimal)uid.Price;

            // Before initialization, the configured float price is cast to decimal; free items
            // give zero.
            return uid.Price <= 0 ? decimal.Zero : _storeController.products.WithStoreSpecificID(uid.PlatformUid).metadata.localizedPrice;
        }

        public string CurencyCode(MarketUid uid)
        {
            if (!IsInitialized)
                return "$";

            // Falls back to "$" both before initialization and for free items.
            return uid.Price <= 0 ? "$" : _storeController.products.WithStoreSpecificID(uid.PlatformUid).metadata.isoCurrencyCode;
        }

        #endregion
    }
}
