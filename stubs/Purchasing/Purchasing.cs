// Stand-in for Unity IAP (UnityEngine.Purchasing), written for this project: a store that answers unpaid unless a test has paid for a product (StandInStore).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum Result
    {
        True,
        False,
        Unsupported
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type, bool enabled = true)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
            this.enabled = enabled;
        }

        public ProductDefinition(string id, ProductType type) : this(id, id, type)
        {
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
        public bool enabled { get; private set; }

        public override bool Equals(object obj) => obj is ProductDefinition other && other.id == id;

        public override int GetHashCode() => id.GetHashCode();
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            // Availability comes only from the definition's enabled flag, while Unity IAP sets it
            // from what the store reports for the product.
            availableToPurchase = definition.enabled;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public class ProductCollection
    {
        private readonly Product[] _products;

        internal ProductCollection(Product[] products) => _products = products;

        public Product[] all => _products;

        public Product WithID(string id) => _products.FirstOrDefault(p => p.definition.id == id);

        public Product WithStoreSpecificID(string id) => _products.FirstOrDefault(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);

        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product, string payload);

        void InitiatePurchase(string productId, string payload);

        void InitiatePurchase(Product product);

        void InitiatePurchase(string productId);

        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance() => _instance;
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                _byStore[store] = id;
            }
        }

        internal string For(string store, string fallback)
        {
            string id;
            return _byStore.TryGetValue(store, out id) ? id : fallback;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _byStore.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The catalogue given to UnityPurchasing.Initialize; the stand-in store takes the GooglePlay ids.</summary>
    public class ConfigurationBuilder
    {
        private readonly HashSet<ProductDefinition> _products = new HashSet<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The modules are ignored, whereas in Unity IAP they choose the store the builder serves.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public HashSet<ProductDefinition> products => _products;

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The store-specific id is the GooglePlay entry of storeIDs, or the id when there is
            // none, on every platform; Unity IAP takes the entry for the store it runs on.
            var definition = new ProductDefinition(id, storeIDs != null ? storeIDs.For(GooglePlay.Name, id) : id, type);
            _products.Remove(definition);
            _products.Add(definition);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers on the next frame: OnInitialized with the catalogue, or OnInitializeFailed when it is empty.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
            => StandInStore.Initialize(listener, builder.products.ToArray());
    }

    public class NullReceiptException : ArgumentException
    {
    }

    /// <summary>Reads a subscription's dates from the receipt of a product bought in the stand-in store.</summary>
    public class SubscriptionManager
    {
        private readonly string _receipt;
        private readonly string _productId;

        public SubscriptionManager(Product product, string intro_json)
            : this(product != null ? product.receipt : null, product != null ? product.definition.storeSpecificId : null, intro_json)
        {
        }

        /// <summary>
        /// intro_json is ignored, unlike Unity IAP, which reads introductory price details from it.
        /// </summary>
        public SubscriptionManager(string receipt, string id, string intro_json)
        {
            _receipt = receipt;
            _productId = id;
        }

        public SubscriptionInfo getSubscriptionInfo()
        {
            if (string.IsNullOrEmpty(_receipt))
            {
                throw new NullReceiptException();
            }
            // Only receipts written by StandInStore can be read here: the Payload is parsed as
            // that store's own JSON, not as an App Store or Google Play receipt.
            StandInStore.Receipt receipt = JsonConvert.DeserializeObject<StandInStore.Receipt>(_receipt);
            StandInStore.Payload payload = JsonConvert.DeserializeObject<StandInStore.Payload>(receipt.Payload);
            bool isSubscription = payload.type == ProductType.Subscription.ToString();
            // Expiry is the purchase time plus StandInStore.SubscriptionPeriod (30 days unless a
            // test changes it), not a date read from the store's receipt.
            return new SubscriptionInfo(_productId ?? payload.productId, payload.purchaseTime, isSubscription, payload.purchaseTime + StandInStore.SubscriptionPeriod);
        }
    }

    public class SubscriptionInfo
    {
        private readonly string _productId;
        private readonly DateTime _purchaseDate;
        private readonly bool _subscribed;
        private readonly DateTime _expireDate;

        public SubscriptionInfo(string productId, DateTime purchaseDate, bool subscribed, DateTime expireDate)
        {
            _productId = productId;
            _purchaseDate = purchaseDate;
            _subscribed = subscribed;
            _expireDate = expireDate;
        }

        public string getProductId() => _productId;

        public DateTime getPurchaseDate() => _purchaseDate;

        public Result isSubscribed() => _subscribed ? Result.True : Result.False;

        public Result isExpired() => !_subscribed ? Result.Unsupported : DateTime.UtcNow >= _expireDate ? Result.True : Result.False;

        public DateTime getExpireDate() => _expireDate;
    }
}
