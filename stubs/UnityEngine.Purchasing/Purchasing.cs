// Stand-in for Unity IAP, the billing SDK (headless, no store): the store lists the products it is given and
// answers every purchase unpaid, with OnPurchaseFailed(PaymentDeclined). Only a test may make it pay, by setting
// StandardPurchasingModule.Instance().useFakeStoreAlways: the fake store then completes purchases through
// ProcessPurchase. Answers come on a later frame.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;

        public bool useFakeStoreAlways { get; set; }

        public static StandardPurchasingModule Instance()
        {
            if (instance == null) instance = new StandardPurchasingModule();
            return instance;
        }
    }

    public class ProductDefinition
    {
        /// <summary>
        /// The product type is dropped; only the id is kept.
        /// </summary>
        public ProductDefinition(string id, ProductType type) => this.id = id;

        public string id { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) => this.definition = definition;

        public ProductDefinition definition { get; }
        /// <summary>
        /// Always true here; in Unity IAP it depends on what the store reports for the product.
        /// </summary>
        public bool availableToPurchase => true;
    }

    public class ProductCollection
    {
        readonly List<Product> products = new List<Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition d in definitions) products.Add(new Product(d));
        }

        public Product WithID(string id) => products.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;

        public Product purchasedProduct { get; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        /// <summary>
        /// The modules are ignored, and every builder starts empty.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) =>
            new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Never reports an initialization failure: OnInitialized always follows on the next frame,
        /// with the store as both controller and extensions.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, new ProductCollection(builder.definitions));
            EngineLoop.Post(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (StandardPurchasingModule.Instance().useFakeStoreAlways)
                    EngineLoop.Post(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
                else
                    EngineLoop.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
            }
        }
    }
}
