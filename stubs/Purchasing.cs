// Stand-in for Unity's In-App Purchasing package: a store that holds the products it is given and
// answers every purchase unpaid, with a declined payment. It reaches no store.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase;

        public Product(string id)
        {
            definition = new ProductDefinition { id = id, storeSpecificId = id };
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.FirstOrDefault(product => product.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        /// <summary>
        /// The product type is ignored, and every product added starts out available to buy.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.all.Add(new Product(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController store = new StoreController(listener, builder.products);
            // Calls back at once, on the same thread, with the store serving as its own extension
            // provider, unlike Unity, whose initialization reaches the platform store and answers
            // later.
            listener.OnInitialized(store, store);
        }
    }

    // The store: it never takes a payment
    class StoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener listener;

        public ProductCollection products { get; }

        public StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        /// <summary>
        /// Fails every purchase on the spot, unlike Unity, where a purchase can succeed and reach
        /// ProcessPurchase.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            Console.WriteLine($"Store: {product.definition.id} was not paid for");
            listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        // No platform store, so no store-specific extension
        public T GetExtension<T>() where T : IStoreExtension => default;
    }
}

namespace UnityEngine.Purchasing.Security
{
    // Unity's receipt validation namespace; the game only names it
    internal static class Placeholder
    {
    }
}
