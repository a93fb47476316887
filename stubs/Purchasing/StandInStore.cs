// Stand-in for the app store behind Unity IAP (UnityEngine.Purchasing), written for this project: nothing is paid unless a test pays for it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The store the stand-in UnityPurchasing talks to. It answers one frame after each request,
    /// as a store does. A purchase is declined (PaymentDeclined) unless a test has called
    /// MarkPaid for that product: each mark pays for one purchase, which reaches ProcessPurchase
    /// with a receipt and a transaction id. Non-consumables and subscriptions bought stay owned
    /// (their products carry the receipt at later initializations); a purchase left Pending is
    /// delivered again at the next initialization until it is confirmed.
    /// The public members here are for tests only; the program never calls them.
    /// </summary>
    public static class StandInStore
    {
        public const string Name = "StandInStore";

        /// <summary>How long a subscription bought here lasts.</summary>
        public static TimeSpan SubscriptionPeriod = TimeSpan.FromDays(30);

        private static readonly Dictionary<string, int> _paid = new Dictionary<string, int>();
        private static readonly Dictionary<string, Purchase> _owned = new Dictionary<string, Purchase>();
        private static readonly Dictionary<string, Purchase> _pending = new Dictionary<string, Purchase>();
        private static readonly Dictionary<string, KeyValuePair<decimal, string>> _prices = new Dictionary<string, KeyValuePair<decimal, string>>();
        private static readonly Queue<Action> _answers = new Queue<Action>();
        private static int _transactions;
        private static Answers _runner;

        /// <summary>Pays for one purchase of the product (by id or store-specific id). Tests only.</summary>
        public static void MarkPaid(string productId)
        {
            int count;
            _paid.TryGetValue(productId, out count);
            _paid[productId] = count + 1;
        }

        /// <summary>Sets the catalogue price the store reports; 0.99 USD otherwise. Tests only.</summary>
        public static void SetPrice(string productId, decimal price, string isoCurrencyCode = "USD")
            => _prices[productId] = new KeyValuePair<decimal, string>(price, isoCurrencyCode);

        public static bool Owns(string productId) => _owned.ContainsKey(productId);

        /// <summary>Forgets marks, purchases, prices and unanswered requests.</summary>
        public static void Reset()
        {
            _paid.Clear();
            _owned.Clear();
            _pending.Clear();
            _prices.Clear();
            _answers.Clear();
        }

        internal sealed class Receipt
        {
            public string Store;
            public string TransactionID;
            public string Payload;
        }

        internal sealed class Payload
        {
            public string productId;
            public string orderId;
            public DateTime purchaseTime;
            public string type;
        }

        private sealed class Purchase
        {
            public string TransactionId;
            public string Receipt;
        }

        private sealed class Answers : MonoBehaviour
        {
            private void Update()
            {
                for (int n = _answers.Count; n > 0 && _answers.Count > 0; n--)
                {
                    _answers.Dequeue()();
                }
            }
        }

        private static void Post(Action answer)
        {
            if (_runner == null)
            {
                var go = new GameObject("[StandInStore]");
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Answers>();
            }
            _answers.Enqueue(answer);
        }

        internal static void Initialize(IStoreListener listener, ProductDefinition[] definitions)
        {
            Post(() =>
            {
                if (definitions.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                Product[] products = definitions.Select(d => new Product(d, Metadata(d))).ToArray();
                foreach (Product p in products)
                {
                    Purchase owned;
                    if (_owned.TryGetValue(p.definition.id, out owned))
                    {
                        p.receipt = owned.Receipt;
                        p.transactionID = owned.TransactionId;
                    }
                }
                var controller = new Controller(listener, new ProductCollection(products));
                listener.OnInitialized(controller, controller);
                foreach (Product p in products)
                {
                    Purchase pending;
                    if (_pending.TryGetValue(p.definition.id, out pending))
                    {
                        controller.Deliver(p, pending);
                    }
                }
            });
        }

        private static ProductMetadata Metadata(ProductDefinition d)
        {
            KeyValuePair<decimal, string> price;
            if (!_prices.TryGetValue(d.id, out price) && !_prices.TryGetValue(d.storeSpecificId, out price))
            {
                price = new KeyValuePair<decimal, string>(0.99m, "USD");
            }
            string amount = price.Key.ToString("0.00", CultureInfo.InvariantCulture);
            string text;
            // Only USD, EUR and GBP get a symbol, so a price of 2.5 in JPY reads "2.50 JPY"; a
            // real store formats the price for the user's locale.
            switch (price.Value)
            {
                case "USD":
                    text = "$" + amount;
                    break;
                case "EUR":
                    text = "€" + amount;
                    break;
                case "GBP":
                    text = "£" + amount;
                    break;
                default:
                    text = amount + " " + price.Value;
                    break;
            }
            // The title is the product id and the description is empty, where a real store reports
            // the localized title and description of its listing.
            return new ProductMetadata(text, d.id, string.Empty, price.Value, price.Key);
        }

        private static bool TakeMark(ProductDefinition d)
        {
            foreach (string key in new[] { d.id, d.storeSpecificId })
            {
                int count;
                if (key != null && _paid.TryGetValue(key, out count) && count > 0)
                {
                    _paid[key] = count - 1;
                    return true;
                }
            }
            return false;
        }

        private static Purchase NewPurchase(ProductDefinition d)
        {
            // Transaction ids run "standin.1", "standin.2" and so on across the whole session,
            // because Reset does not set the counter back.
            string transaction = "standin." + (++_transactions).ToString(CultureInfo.InvariantCulture);
            // The Payload is this store's own JSON (product id, order id, UTC purchase time,
            // product type), not the store data a real receipt carries; SubscriptionManager reads
            // it back.
            var payload = new Payload { productId = d.storeSpecificId, orderId = transaction, purchaseTime = DateTime.UtcNow, type = d.type.ToString() };
            var receipt = new Receipt { Store = Name, TransactionID = transaction, Payload = JsonConvert.SerializeObject(payload) };
            return new Purchase { TransactionId = transaction, Receipt = JsonConvert.SerializeObject(receipt) };
        }

        private sealed class Controller : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
        {
            private readonly IStoreListener _listener;
            private readonly ProductCollection _products;
            private bool _purchasing;

            public Controller(IStoreListener listener, ProductCollection products)
            {
                _listener = listener;
                _products = products;
            }

            public ProductCollection products => _products;

            public void InitiatePurchase(Product product) => InitiatePurchase(product, string.Empty);

            public void InitiatePurchase(string productId) => InitiatePurchase(productId, string.Empty);

            public void InitiatePurchase(string productId, string payload)
            {
                Product product = _products.WithID(productId);
                if (product == null)
                {
                    Post(() => _listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                InitiatePurchase(product, payload);
            }

            public void InitiatePurchase(Product product, string payload)
            {
                Product p = product != null ? _products.WithID(product.definition.id) : null;
                if (p == null || !p.availableToPurchase)
                {
                    Post(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                string id = p.definition.id;
                if (_purchasing || _pending.ContainsKey(id))
                {
                    Post(() => _listener.OnPurchaseFailed(p, PurchaseFailureReason.ExistingPurchasePending));
                    return;
                }
                if (p.definition.type != ProductType.Consumable && _owned.ContainsKey(id))
                {
                    Post(() => _listener.OnPurchaseFailed(p, PurchaseFailureReason.DuplicateTransaction));
                    return;
                }
                _purchasing = true;
                Post(() =>
                {
                    _purchasing = false;
                    if (!TakeMark(p.definition))
                    {
                        _listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    Purchase purchase = NewPurchase(p.definition);
                    if (p.definition.type != ProductType.Consumable)
                    {
                        _owned[id] = purchase;
                    }
                    Deliver(p, purchase);
                });
            }

            /// <summary>Hands the purchase to ProcessPurchase; it stays pending until confirmed or answered Complete.</summary>
            public void Deliver(Product p, Purchase purchase)
            {
                p.receipt = purchase.Receipt;
                p.transactionID = purchase.TransactionId;
                string id = p.definition.id;
                _pending[id] = purchase;
                if (_listener.ProcessPurchase(new PurchaseEventArgs(p)) == PurchaseProcessingResult.Complete)
                {
                    _pending.Remove(id);
                }
            }

            public void ConfirmPendingPurchase(Product product)
            {
                if (product != null)
                {
                    _pending.Remove(product.definition.id);
                }
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default(T);

            /// <summary>Delivers again the owned products of the catalogue, then reports success.</summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                // Restoring always reports success once the owned products are delivered again,
                // while a real store can report failure.
                Post(() =>
                {
                    foreach (Product p in _products.all)
                    {
                        Purchase owned;
                        if (_owned.TryGetValue(p.definition.id, out owned) && !_pending.ContainsKey(p.definition.id))
                        {
                            Deliver(p, owned);
                        }
                    }
                    if (callback != null)
                    {
                        callback(true);
                    }
                });
            }
        }
    }
}
