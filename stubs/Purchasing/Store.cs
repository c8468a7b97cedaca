// Stand-in for Unity IAP (UnityEngine.Purchasing): the listener, controller and product types the game uses.
namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Unity IAP's listener also has OnInitializeFailed, which this stub neither declares nor ever
    /// calls.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
    }

    public enum ProductType
    {
        Consumable
    }

    /// <summary>
    /// Unity IAP also has Pending, which leaves the purchase unfinished until the game confirms it.
    /// </summary>
    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
    }

    public class ProductDefinition
    {
        public readonly string id;

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    /// <summary>
    /// Every product costs 0.99 USD here.
    /// </summary>
    public class ProductMetadata
    {
        public readonly decimal localizedPrice = 0.99m;
        public readonly string isoCurrencyCode = "USD";
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata = new ProductMetadata();

        /// <summary>
        /// Set once the product is paid for.
        /// </summary>
        public string receipt { get; internal set; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }
}
