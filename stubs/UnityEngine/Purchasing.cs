// Stand-in for the engine's billing (Unity IAP). It answers unpaid: initialisation succeeds with
// the products the caller adds, and every purchase fails as declined unless a test's own call to
// StandInStore.MarkNextPurchasePaid marks the next one paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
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

    public interface IStoreConfiguration
    {
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; private set; }
    }

    public class IDs : IEnumerable
    {
        internal readonly Dictionary<string, string> storeIds = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
            {
                storeIds[store] = id;
            }
        }

        public IEnumerator GetEnumerator() { return storeIds.GetEnumerator(); }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly StandInStore store = new StandInStore();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)store; }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId;
            storeIDs.storeIds.TryGetValue(GooglePlay.Name, out storeId);
            store.products.all.Add(new Product
            {
                definition = new ProductDefinition { id = id, storeSpecificId = storeId ?? id },
                metadata = new ProductMetadata { localizedPriceString = string.Empty, isoCurrencyCode = "JPY" },
                availableToPurchase = true,
            });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            builder.store.listener = listener;
            // OnInitialized runs at once, inside Initialize, and OnInitializeFailed never runs,
            // while Unity IAP answers later, after Initialize has returned.
            listener.OnInitialized(builder.store, builder.store);
        }
    }

    /// <summary>The stand-in store: it answers unpaid unless a test marks the next purchase paid.</summary>
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration
    {
        internal static bool nextPaid;
        internal IStoreListener listener;
        readonly ProductCollection collection = new ProductCollection();

        /// <summary>For a test's own call only: the next purchase is paid.</summary>
        public static void MarkNextPurchasePaid() { nextPaid = true; }

        public ProductCollection products { get { return collection; } }

        /// <summary>
        /// The listener is answered inside this call, while Unity IAP calls it later, once the
        /// store replies.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            if (!nextPaid)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            nextPaid = false;
            product.transactionID = Guid.NewGuid().ToString("N");
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        // There are no earlier purchases to restore.
        public void RestoreTransactions(Action<bool> callback) { callback(true); }

        public void SetPublicKey(string key) { }
    }
}
