// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: Initialize hands the
// listener a controller holding the products the builder named; there is no store here, so a
// purchase is answered unpaid (OnPurchaseFailed), nothing carries a receipt and a restore restores
// nothing, unless a test's own call (EngineLoop.MarkBought) has put the product on the account:
// then it carries a receipt from the start, its purchase is processed and a restore brings it.
// The service answers at the start of the next frame, as the store's answers come later.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    /// <summary>A product's ids in each store.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) byStore[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, null);

        /// <summary>There is one store here, so the product keeps its own id as the store's.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    /// <summary>What the store tells of a product; with no store, no price.</summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase => true;
        /// <summary>The store's proof of purchase; null unless the account owns the product.</summary>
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

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public static class UnityPurchasing
    {
        /// <summary>The products the account owns: only a test's own call adds one.</summary>
        internal static readonly HashSet<string> owned = new HashSet<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, builder.products.Select(d => new Product { definition = d }).ToArray());
            store.ReceiveOwned();
            EngineLoop.AnswerLater(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            internal Store(IStoreListener listener, Product[] products)
            {
                this.listener = listener;
                this.products = new ProductCollection { all = products };
            }

            public ProductCollection products { get; }

            /// <summary>The owned products get their receipts.</summary>
            internal void ReceiveOwned()
            {
                foreach (Product p in products.all) Receive(p);
            }

            static void Receive(Product p)
            {
                if (owned.Contains(p.definition.id)) p.receipt = "owned " + p.definition.id;
            }

            /// <summary>Nothing can be paid here: the purchase fails, unless the account owns
            /// the product.</summary>
            public void InitiatePurchase(Product product) => EngineLoop.AnswerLater(() =>
            {
                Receive(product);
                if (product.receipt == null) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                else listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            });

            public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

            /// <summary>Done, with the owned products' receipts (none unless a test marked one).</summary>
            public void RestoreTransactions(Action<bool> callback) => EngineLoop.AnswerLater(() =>
            {
                ReceiveOwned();
                callback(true);
            });
        }
    }
}
