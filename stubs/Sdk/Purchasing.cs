// Stand-in for Unity IAP (namespace UnityEngine.Purchasing): UnityPurchasing.Initialize builds a local
// store from the ConfigurationBuilder's products (each available, with a local price) and reports
// OnInitialized; InitiatePurchase answers unpaid through IStoreListener.OnPurchaseFailed, unless a test
// has set UnityStandIn.SdkHost.StorePays, when it answers through ProcessPurchase. Apple restore finds
// nothing. Answers arrive a couple of frames later, as a real store answers asynchronously.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityStandIn;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Products carry only a definition, one price and availability, with none of the real store's
    /// title, description, currency code, receipt or transaction id. The controller lacks
    /// ConfirmPendingPurchase, so a purchase cannot be left pending and confirmed later.
    /// </summary>
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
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
        Unknown,
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();

        StandardPurchasingModule() { }

        public static StandardPurchasingModule Instance() => s_Instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        /// <summary>
        /// The modules passed in are ignored here; in Unity IAP they choose the store that the
        /// builder configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) =>
            new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.RemoveAll(p => p.id == id);
            m_Products.Add(new ProductDefinition(id, id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(decimal price, string priceString)
        {
            localizedPrice = price;
            localizedPriceString = priceString;
        }

        public decimal localizedPrice { get; }
        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata, bool available)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = available;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
    }

    public class ProductCollection
    {
        readonly List<Product> m_Products;

        internal ProductCollection(List<Product> products) { m_Products = products; }

        /// <summary>The product with that id (or store-specific id), or null.</summary>
        public Product WithID(string id) =>
            m_Products.Find(p => p.definition.id == id) ?? m_Products.Find(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; }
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

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public abstract class UnityPurchasing
    {
        /// <summary>Every product of the local store has this price (no store catalogue exists here); its
        /// string is written as a euro store writes it, with a decimal comma ("1,99 €"), the form the game reads.</summary>
        internal const decimal LocalPrice = 1.99m;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (var d in builder.m_Products)
            {
                var metadata = new ProductMetadata(LocalPrice, LocalPrice.ToString("0.00", CultureInfo.InvariantCulture).Replace('.', ',') + " €");
                products.Add(new Product(d, metadata, true));
            }
            Debug.Log($"[IAP] Initialize: {products.Count} products");
            SdkRunner.Post(() =>
            {
                if (products.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                var store = new LocalStore(listener, new ProductCollection(products));
                listener.OnInitialized(store, store);
            });
        }
    }

    /// <summary>The local store: its controller, its extensions and its Apple extension.</summary>
    internal sealed class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener m_Listener;

        internal LocalStore(IStoreListener listener, ProductCollection products)
        {
            m_Listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            string id = product?.definition.id;
            bool paid = SdkHost.StorePays && product != null && product.availableToPurchase;
            Debug.Log($"[IAP] InitiatePurchase {id}");
            SdkRunner.Post(() =>
            {
                SdkHost.Purchases.Add(new PurchaseAttempt(id, paid));
                if (paid)
                {
                    var result = m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                    // A Pending result is only logged here, and the purchase is not delivered
                    // again; Unity IAP keeps such a transaction open and delivers it again until
                    // the game confirms it.
                    Debug.Log($"[IAP] {id}: paid, ProcessPurchase -> {result}");
                }
                else
                {
                    Debug.Log($"[IAP] {id}: not paid");
                    m_Listener.OnPurchaseFailed(product,
                        product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
                }
            });
        }

        public T GetExtension<T>() => this is T ext ? ext : default;

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("[IAP] RestoreTransactions: nothing to restore");
            SdkRunner.Post(() => callback?.Invoke(true));
        }
    }
}
