// Stand-in for Unity IAP's core API (UnityEngine.Purchasing, not on this machine): no store, no network.
// Initialize answers on a later frame with a controller holding the builder's products; the store
// answers every purchase unpaid: InitiatePurchase ends in OnPurchaseFailed (PaymentDeclined) on a later
// frame. Only a test's own StandIn.Store.CompletePurchaseForTest makes a purchase succeed.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only Consumable is defined in this stub, unlike Unity, whose ProductType also has
    /// NonConsumable and Subscription.
    /// </summary>
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        PaymentDeclined,
        DuplicateTransaction
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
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
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
    }

    public class ProductDefinition
    {
        public string id { get; }

        /// <summary>
        /// The type argument is dropped and the definition exposes only its id, unlike Unity's
        /// ProductDefinition, which keeps the type.
        /// </summary>
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
        }
    }

    /// <summary>
    /// Product carries only its definition in this stub, without the metadata, receipt, transaction
    /// ID or availability that Unity's Product exposes.
    /// </summary>
    public class Product
    {
        public ProductDefinition definition { get; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions)
            {
                byId[definition.id] = new Product(definition);
            }
        }

        public Product WithID(string id)
        {
            Product product;
            return id != null && byId.TryGetValue(id, out product) ? product : null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class IDs
    {
        /// <summary>
        /// The body is empty, so store-specific IDs are discarded, unlike Unity's IDs, which keeps
        /// them per store; the AddProduct overload taking IDs therefore registers only the plain
        /// id.
        /// </summary>
        public void Add(string id, params string[] stores)
        {
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.RemoveAll(p => p.id == id);
            Products.Add(new ProductDefinition(id, type));
            return this;
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            return AddProduct(id, type);
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<ProductDefinition> definitions = new List<ProductDefinition>(builder.Products);
            Engine.Post(() =>
            {
                if (definitions.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                StoreController controller = new StoreController(listener, new ProductCollection(definitions));
                listener.OnInitialized(controller, controller);
            });
        }
    }

    // The store behind every initialized controller: it never takes payment.
    internal class StoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener listener;
        private readonly HashSet<string> pending = new HashSet<string>();

        public ProductCollection products { get; }

        internal StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                Fail(new Product(new ProductDefinition(productId, ProductType.Consumable)), PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (!pending.Add(productId))
            {
                Fail(product, PurchaseFailureReason.ExistingPurchasePending);
                return;
            }
            Engine.Post(() =>
            {
                if (pending.Remove(productId))
                {
                    Console.WriteLine("[iap] purchase of " + productId + " not paid: PaymentDeclined");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            });
        }

        private void Fail(Product product, PurchaseFailureReason reason)
        {
            Engine.Post(() => listener.OnPurchaseFailed(product, reason));
        }

        // Test-only path (StandIn.Store): the purchase is paid and handed to the listener at once.
        internal PurchaseProcessingResult CompleteForTest(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                throw new ArgumentException("no product " + productId + " in this store", "productId");
            }
            pending.Remove(productId);
            return listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
