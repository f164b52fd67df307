// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service, and Unity Ads (UnityEngine.Advertisements), an
// ad service. IAP initializes on the next frame with the products the game configured (no prices) and answers every
// purchase unpaid (OnPurchaseFailed, PaymentDeclined) on the next frame. Ads are ready and a shown ad finishes on the
// next frame.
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
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }
    public interface IExtensionProvider { }
    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public sealed class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }
        public string id { get; }
    }
    public sealed class ProductMetadata
    {
        public string localizedTitle { get; internal set; } = "";
        public string localizedPriceString { get; internal set; } = "";
    }
    public sealed class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata { localizedTitle = definition.id }; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase => true;
    }
    public sealed class ProductCollection
    {
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }
    public sealed class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IPurchasingModule { }
    public sealed class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }
    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type) { m_Products.Add(new ProductDefinition(id)); return this; }
    }

    public static class UnityPurchasing
    {
        static bool s_ApproveNext;
        static UnityPurchasing() { EngineLoop.ResetHooks += () => s_ApproveNext = false; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, new ProductCollection(builder.m_Products.Select(d => new Product(d)).ToArray()));
            Frame.NextFrame(() => listener.OnInitialized(store, store));
        }

        // Test-only (internal, seen by the test project alone): the next InitiatePurchase is approved (ProcessPurchase)
        // instead of declined.
        internal static void ApproveNextPurchaseForTest() => s_ApproveNext = true;

        sealed class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener m_Listener;
            public Store(IStoreListener listener, ProductCollection products) { m_Listener = listener; this.products = products; }
            public ProductCollection products { get; }
            public void InitiatePurchase(Product product)
            {
                bool approve = s_ApproveNext && product != null;
                s_ApproveNext &= !approve;
                if (approve) Frame.NextFrame(() => m_Listener.ProcessPurchase(new PurchaseEventArgs(product)));
                else Frame.NextFrame(() => m_Listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined));
            }
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }

    public static class Advertisement
    {
        public static void Initialize(string gameId, bool testMode = false) { }
        public static bool IsReady(string placementId = null) => true;
        public static void Show(string placementId = null, ShowOptions showOptions = null)
            => Frame.NextFrame(() => showOptions?.resultCallback?.Invoke(ShowResult.Finished));
    }
}
