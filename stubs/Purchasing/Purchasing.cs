// Stand-in for Unity IAP (UnityEngine.Purchasing). Not Unity's code: a plain stand-in written from the calls
// in Utils/IAP.cs. There is no store: initialising succeeds at once with the configured products (no store
// price known), but every purchase fails with PurchasingUnavailable and ProcessPurchase is never called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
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

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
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

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule s_instance;

        public static StandardPurchasingModule Instance()
        {
            if (s_instance == null)
                s_instance = new StandardPurchasingModule();
            return s_instance;
        }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    /// <summary>Store-specific product ids (store name -> id).</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> m_ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                m_ids[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            // The module argument is ignored here, while Unity IAP configures the builder from it.
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The store-specific ids are dropped, so a product is known only by its common id,
            // unlike Unity IAP, which maps each store's id onto the product.
            m_products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }

        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; private set; }

        public Product(ProductDefinition definition, ProductMetadata metadata, string receipt)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.receipt = receipt;
            // Every product reports itself available to purchase, whatever its id, since no store
            // is asked.
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly Product[] m_products;

        internal ProductCollection(Product[] products)
        {
            m_products = products;
        }

        public Product[] all
        {
            get { return m_products; }
        }

        public Product WithID(string id)
        {
            return m_products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Titles, descriptions, price strings and currency codes are empty and the price is 0,
            // where Unity IAP fills them in from the store.
            Product[] products = builder.m_products
                .Select(d => new Product(d, new ProductMetadata("", "", "", "", 0), ""))
                .ToArray();
            Debug.Log("UnityPurchasing: initialized without a store, " + products.Length + " products");
            // OnInitialized runs before Initialize returns, while Unity IAP calls it later, once
            // the store has answered.
            listener.OnInitialized(new NoStoreController(listener, products), new NoStoreExtensions());
        }

        private class NoStoreController : IStoreController
        {
            private readonly IStoreListener m_listener;
            private readonly ProductCollection m_products;

            public NoStoreController(IStoreListener listener, Product[] products)
            {
                m_listener = listener;
                m_products = new ProductCollection(products);
            }

            public ProductCollection products
            {
                get { return m_products; }
            }

            public void InitiatePurchase(Product product)
            {
                Debug.Log("UnityPurchasing: no store, purchase of " + product.definition.id + " failed");
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
            }
        }

        private class NoStoreExtensions : IExtensionProvider, IAppleExtensions
        {
            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default(T);
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("UnityPurchasing: no store, nothing restored");
                // The callback runs at once with false, before RestoreTransactions returns.
                callback(false);
            }
        }
    }
}
