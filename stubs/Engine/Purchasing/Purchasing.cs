// Stand-in for Unity IAP (UnityEngine.Purchasing): a plain stand-in store. It initializes with the
// products the code adds and answers every purchase unpaid, unless a test has called
// StoreStandIn.CompleteNextPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; internal set; }
        public string localizedDescription { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        public Product[] all { get; internal set; }

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Every product is available; its price is the number in its id (1 when none) and its
        /// description names the id.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] all = builder.products.Select(d => new Product
            {
                definition = d,
                availableToPurchase = true,
                metadata = new ProductMetadata
                {
                    localizedPrice = decimal.TryParse(new string(d.id.Where(char.IsDigit).ToArray()), out decimal n) ? n : 1,
                    localizedDescription = "Package " + d.id,
                },
            }).ToArray();
            var store = new StoreStandIn(listener, new ProductCollection { all = all });
            // Initialization always succeeds here and OnInitializeFailed is never called, whereas
            // Unity IAP reports a failure when purchasing is unavailable or no product can be
            // fetched.
            EngineLoop.Post(() => listener.OnInitialized(store, store));
        }
    }

    public sealed class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static string nextReceipt;
        private readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal StoreStandIn(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>
        /// For tests only: the next InitiatePurchase succeeds and hands the product to
        /// ProcessPurchase with this receipt.
        /// </summary>
        public static void CompleteNextPurchase(string receipt)
        {
            nextReceipt = receipt;
        }

        public void InitiatePurchase(Product product)
        {
            string receipt = nextReceipt;
            nextReceipt = null;
            if (receipt == null)
            {
                EngineLoop.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                return;
            }
            product.receipt = receipt;
            // The PurchaseProcessingResult that ProcessPurchase returns is discarded, so Pending
            // leaves nothing to confirm later, unlike Unity IAP, which holds such a purchase until
            // ConfirmPendingPurchase.
            EngineLoop.Post(() => listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }));
        }

        public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

        /// <summary>
        /// Always reports failure and restores no purchase, whatever was bought before.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) => EngineLoop.Post(() => callback(false));
    }
}

namespace UnityEngine.Purchasing.Security
{
    // Imported by the code but unused; a type keeps the namespace in the assembly.
    public interface IPurchaseReceipt { }
}
