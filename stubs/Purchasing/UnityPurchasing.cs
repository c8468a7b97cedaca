// Stand-in for Unity IAP (UnityEngine.Purchasing): the store answers every purchase unpaid; only a test's
// UnityPurchasing.PayNextPurchase() makes the next one pay, with a Google Play shaped receipt.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private static bool _payNextPurchase;
        private static int _ordersCount;

        static UnityPurchasing()
        {
            Engine.Resetting += () => _payNextPurchase = false;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("[IAP] initialize: " + string.Join(", ", builder.Products.Keys));
            // Calls back at once, inside Initialize, and passes null extensions; Unity IAP reports
            // initialization later, once the store answers, with a non-null extension provider.
            listener.OnInitialized(new StoreController(listener, builder.Products), null);
        }

        /// <summary>
        /// Test hook (never called by the game or the host): the next purchase is paid.
        /// </summary>
        public static void PayNextPurchase()
        {
            Debug.Log("[IAP] the next purchase pays");
            _payNextPurchase = true;
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener _listener;
            private readonly Dictionary<string, Product> _products;

            public StoreController(IStoreListener listener, Dictionary<string, Product> products)
            {
                _listener = listener;
                _products = products;
            }

            public void InitiatePurchase(string productId)
            {
                var product = _products[productId];

                if (!_payNextPurchase)
                {
                    Debug.Log("[IAP] purchase " + productId + ": unpaid");
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }

                _payNextPurchase = false;
                var orderId = "stub.order." + ++_ordersCount;
                var signedData = JsonSerializer.Serialize(new Dictionary<string, string> { { "orderId", orderId }, { "productId", productId } });
                // The signature is fixed text, not Google Play's signature of the json, unlike a
                // real receipt.
                var payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", signedData }, { "signature", "stub-signature" } });
                product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", "GooglePlay" }, { "TransactionID", orderId }, { "Payload", payload } });

                Debug.Log("[IAP] purchase " + productId + ": paid");
                var result = _listener.ProcessPurchase(new PurchaseEventArgs(product));
                Debug.Log("[IAP] purchase " + productId + ": " + result);
            }
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly Dictionary<string, Product> Products = new Dictionary<string, Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products[id] = new Product(new ProductDefinition(id));
            return this;
        }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }
}
