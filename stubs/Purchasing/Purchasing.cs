// Stand-in for the in-app billing SDK (UnityEngine.Purchasing). It answers unpaid: initialising reports the products
// the builder was given, and every purchase fails (PaymentDeclined). Only a test's own call of
// StandIn.Billing.CompletePurchaseForTest makes a purchase complete. Answers run on the main thread in the next frame.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        /// <summary>The stand-in store knows no prices.</summary>
        public string localizedPriceString { get; internal set; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithStoreSpecificID(string id) => all.Find(p => p.definition.storeSpecificId == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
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
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider { T GetExtension<T>(); }
    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ids = new List<string>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { ids.Add(id); return this; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => Billing.Initialize(listener, builder);
    }
}

namespace StandIn
{
    using UnityEngine;
    using UnityEngine.Purchasing;

    /// <summary>The billing stand-in's store: it answers every purchase unpaid.</summary>
    public class Billing : IStoreController, IExtensionProvider
    {
        static Billing current;
        readonly IStoreListener listener;
        public ProductCollection products { get; } = new ProductCollection();

        Billing(IStoreListener listener) { this.listener = listener; }

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Billing(listener);
            foreach (var id in builder.ids)
                store.products.all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
            MainThread.Post(() =>
            {
                Debug.Log($"[billing] initialised with {store.products.all.Count} products");
                current = store;
                listener.OnInitialized(store, store);
            });
        }

        public void InitiatePurchase(Product product)
        {
            Debug.Log($"[billing] purchase of {product.definition.id} declined: unpaid");
            MainThread.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
        }

        public void ConfirmPendingPurchase(Product product) => Debug.Log($"[billing] purchase of {product.definition.id} confirmed");

        public T GetExtension<T>() => default;

        /// <summary>For tests only: completes a purchase of the product with this store id as a paid store would, handing
        /// it with the receipt to the listener's ProcessPurchase (the store must have been initialised).</summary>
        public static PurchaseProcessingResult CompletePurchaseForTest(string storeSpecificId, string receipt)
        {
            var product = current.products.WithStoreSpecificID(storeSpecificId);
            product.receipt = receipt;
            return current.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }
    }
}
