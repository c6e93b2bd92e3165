// Stand-in for the app store behind Unity IAP (no billing service here): products are offered unpaid and every purchase
// ends unpaid (OnPurchaseFailed). Only a test's own call to PayNextPurchase or CompletePurchase makes a purchase paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class StandInStore
    {
        /// <summary>The message of every failed purchase (ITransactionHistoryExtensions.GetLastPurchaseFailureDescription).</summary>
        public const string FailureMessage = "No billing service is available: the purchase was not paid.";

        /// <summary>Product ids of every InitiatePurchase call, in order (test reads it).</summary>
        public static readonly List<string> InitiatedPurchases = new List<string>();
        /// <summary>Transaction ids the game confirmed with ConfirmPendingPurchase, in order (test reads it).</summary>
        public static readonly List<string> ConfirmedTransactions = new List<string>();

        private static readonly Dictionary<string, ProductMetadata> prices = new Dictionary<string, ProductMetadata>();
        private static IStoreListener listener;
        private static Controller controller;
        private static string nextTransactionId;
        private static string nextReceipt;

        /// <summary>
        /// Test hook: products with this id are offered for sale (availableToPurchase) with this price from the next
        /// initialization on. Without it a product is listed with no price and not available to purchase.
        /// </summary>
        public static void SetPrice(string productId, string localizedPriceString, decimal localizedPrice, string isoCurrencyCode)
        {
            prices[productId] = new ProductMetadata(localizedPriceString, localizedPrice, isoCurrencyCode);
        }

        /// <summary>
        /// Test hook: the next InitiatePurchase is paid. The store hands the product with this transaction id and receipt to
        /// the listener's ProcessPurchase instead of failing.
        /// </summary>
        public static void PayNextPurchase(string transactionId, string receipt)
        {
            nextTransactionId = transactionId;
            nextReceipt = receipt;
        }

        /// <summary>
        /// Test hook: the store delivers a paid purchase of the product now (as it does with a purchase left unfinished by
        /// an earlier run): the listener's ProcessPurchase gets it with this transaction id and receipt.
        /// Needs a successful initialization and a configured product id.
        /// </summary>
        public static PurchaseProcessingResult CompletePurchase(string productId, string transactionId, string receipt)
        {
            if (controller == null)
            {
                throw new InvalidOperationException("The store is not initialized.");
            }
            var product = controller.products.WithID(productId);
            if (product == null)
            {
                throw new ArgumentException("No configured product has the id " + productId, "productId");
            }
            return Deliver(product, transactionId, receipt);
        }

        /// <summary>Test hook: forgets the listener, products, prices, the armed payment and the records.</summary>
        public static void Reset()
        {
            listener = null;
            controller = null;
            nextTransactionId = null;
            nextReceipt = null;
            prices.Clear();
            InitiatedPurchases.Clear();
            ConfirmedTransactions.Clear();
        }

        /// <summary>
        /// Answers at once: OnInitialized with every configured product (unpaid, no receipt), or
        /// OnInitializeFailed(NoProductsAvailable) when none was configured.
        /// </summary>
        internal static void Initialize(IStoreListener storeListener, List<ProductDefinition> definitions)
        {
            listener = storeListener;
            if (definitions.Count == 0)
            {
                controller = null;
                storeListener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            var products = new Product[definitions.Count];
            for (int i = 0; i < definitions.Count; i++)
            {
                ProductMetadata price;
                if (prices.TryGetValue(definitions[i].id, out price))
                {
                    products[i] = new Product(definitions[i], new ProductMetadata(price.localizedPriceString, price.localizedPrice, price.isoCurrencyCode), true);
                }
                else
                {
                    products[i] = new Product(definitions[i], new ProductMetadata(string.Empty, 0m, string.Empty), false);
                }
            }
            controller = new Controller(new ProductCollection(products));
            storeListener.OnInitialized(controller, controller);
        }

        private static PurchaseProcessingResult Deliver(Product product, string transactionId, string receipt)
        {
            product.transactionID = transactionId;
            product.receipt = receipt;
            var result = listener.ProcessPurchase(new PurchaseEventArgs(product));
            if (result == PurchaseProcessingResult.Complete)
            {
                ConfirmedTransactions.Add(transactionId);
            }
            return result;
        }

        private class Controller : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions, ITransactionHistoryExtensions
        {
            private PurchaseFailureDescription lastFailure;

            public Controller(ProductCollection products)
            {
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            /// <summary>Fails with PurchasingUnavailable (ProductUnavailable for an unknown product) unless a test armed PayNextPurchase.</summary>
            public void InitiatePurchase(Product product, string payload)
            {
                InitiatedPurchases.Add(product != null ? product.definition.id : null);
                if (product != null && nextReceipt != null)
                {
                    string transactionId = nextTransactionId;
                    string receipt = nextReceipt;
                    nextTransactionId = null;
                    nextReceipt = null;
                    Deliver(product, transactionId, receipt);
                    return;
                }
                var reason = product != null ? PurchaseFailureReason.PurchasingUnavailable : PurchaseFailureReason.ProductUnavailable;
                lastFailure = new PurchaseFailureDescription(product != null ? product.definition.id : null, reason, FailureMessage);
                listener.OnPurchaseFailed(product, reason);
            }

            public void ConfirmPendingPurchase(Product product)
            {
                ConfirmedTransactions.Add(product.transactionID);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            public void RegisterPurchaseDeferredListener(Action<Product> callback)
            {
                // No purchase is ever deferred here.
            }

            public Dictionary<string, string> GetProductJSONDictionary()
            {
                // No store sent product details.
                return new Dictionary<string, string>();
            }

            public PurchaseFailureDescription GetLastPurchaseFailureDescription()
            {
                return lastFailure;
            }

            public StoreSpecificPurchaseErrorCode GetLastStoreSpecificPurchaseErrorCode()
            {
                return StoreSpecificPurchaseErrorCode.Unknown;
            }
        }
    }
}
