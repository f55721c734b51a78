// Stand-in for Unity IAP: a store that answers every purchase unpaid, unless a test pays for the next one.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        /// <summary>
        /// Always true here, while Unity IAP reports whether the store can sell the product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        internal List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product { definition = new ProductDefinition { id = id } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool paid;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store { listener = listener, products = builder.products };
            // OnInitialized runs at once, inside Initialize, and OnInitializeFailed is never
            // called; Unity IAP answers later, once the store replies.
            listener.OnInitialized(store, store);
        }

        // Tests only: the next InitiatePurchase goes through.
        internal static void PayNextPurchase() { paid = true; }

        class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener listener;
            public ProductCollection products { get; internal set; }

            public void InitiatePurchase(Product product)
            {
                if (!paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                paid = false;
                // The returned result is dropped, unlike in Unity IAP, where Pending leaves the
                // purchase open until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
