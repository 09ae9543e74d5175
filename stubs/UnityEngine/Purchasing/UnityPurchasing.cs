// Stand-in for Unity IAP (plain replacement of the billing service; answers unpaid).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, UserCancelled }
    public enum FakeStoreUIMode { StandardUser }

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

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }
    public interface IStoreConfiguration { }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }

    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }
        public string id { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; private set; }
        /// <summary>
        /// Fixed true here. In Unity IAP it reflects what the store reported for the product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        /// <summary>
        /// Fixed false here, so nothing ever counts as already owned. Unity IAP reports a stored
        /// receipt.
        /// </summary>
        public bool hasReceipt { get { return false; } }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; private set; }
        public Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; private set; }
    }

    public abstract class AbstractPurchasingModule : IPurchasingModule { }

    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> m_ids = new List<KeyValuePair<string, string>>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) m_ids.Add(new KeyValuePair<string, string>(s, id)); }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GooglePlay { public const string Name = "GooglePlay"; }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<Product> m_products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)this; }
        void IGooglePlayConfiguration.SetPublicKey(string key) { }
        /// <summary>
        /// The type and store IDs are ignored here. Unity IAP registers both with the product.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            m_products.Add(new Product(new ProductDefinition(id)));
            return this;
        }
    }

    /// <summary>
    /// Initialize answers OnInitialized at once with the configured products, none bought;
    /// InitiatePurchase answers OnPurchaseFailed(PurchasingUnavailable), unless a test set
    /// TestPaysNextPurchase, which makes the next purchase answer ProcessPurchase.
    /// </summary>
    public abstract class UnityPurchasing
    {
        public static bool TestPaysNextPurchase;

        static UnityPurchasing()
        {
            Engine.OnReset += () => TestPaysNextPurchase = false;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("[Store] initialize " + builder.m_products.Count + " products");
            Debug.Log("[Store] initialized, none bought");
            Controller controller = new Controller(listener, builder.m_products.ToArray());
            // Answers synchronously inside Initialize, unlike Unity IAP, which answers later, once
            // the store replies.
            listener.OnInitialized(controller, controller);
        }

        private class Controller : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener m_listener;
            public Controller(IStoreListener listener, Product[] all) { m_listener = listener; products = new ProductCollection(all); }
            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                Debug.Log("[Store] purchase " + product.definition.id);
                if (TestPaysNextPurchase)
                {
                    TestPaysNextPurchase = false;
                    Debug.Log("[Store] purchase " + product.definition.id + " paid");
                    // The returned result is ignored here. Unity IAP keeps the transaction open on
                    // Pending.
                    m_listener.ProcessPurchase(new PurchaseEventArgs(product));
                    return;
                }
                Debug.Log("[Store] purchase " + product.definition.id + " failed");
                m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
            }
        }
    }
}
