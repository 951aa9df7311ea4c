// Stand-in for Unity IAP (UnityEngine.Purchasing): ready on the next frame online, prices from the table
// below; purchases are declined unpaid on the next frame unless a test approves them.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing;

public enum ProductType { Consumable, NonConsumable }
public enum PurchaseProcessingResult { Complete }
public enum PurchaseFailureReason { PaymentDeclined }
public enum InitializationFailureReason { }

public class StandardPurchasingModule : IPurchasingModule
{
    public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
}

public class ProductDefinition
{
    public string id, storeSpecificId;
}

public class ProductMetadata
{
    public decimal localizedPrice;
    public string isoCurrencyCode;
}

public class Product
{
    public ProductDefinition definition;
    public ProductMetadata metadata;
    public bool availableToPurchase = true, hasReceipt;
    public string receipt;
}

public class ProductCollection
{
    internal readonly List<Product> all = new List<Product>();
    public Product WithID(string id) => all.Find(p => p.definition.id == id);
}

public class PurchaseEventArgs
{
    public Product purchasedProduct;
}

public interface IStoreListener
{
    void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    void OnInitializeFailed(InitializationFailureReason error);
    PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
    void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
}

public interface IStoreController
{
    ProductCollection products { get; }
    void InitiatePurchase(Product product);
}

public interface IExtensionProvider
{
    T GetExtension<T>();
}

public interface IAppleExtensions
{
    void RestoreTransactions(Action<bool> callback);
}

public class ConfigurationBuilder
{
    // USD prices, in the order the products are added.
    static readonly decimal[] Prices = { 1.99m, 3.99m, 2.99m, 0.99m, 1.99m, 2.99m };
    internal readonly ProductCollection products = new ProductCollection();

    public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

    public void AddProduct(string id, ProductType type)
    {
        products.all.Add(new Product
        {
            definition = new ProductDefinition { id = id, storeSpecificId = id },
            metadata = new ProductMetadata { localizedPrice = Prices[products.all.Count], isoCurrencyCode = "USD" }
        });
    }
}

public static class UnityPurchasing
{
    // Set only by a test: the store then approves purchases instead of declining them unpaid.
    public static bool ApprovePurchasesForTests;

    public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
    {
        var store = new Store { listener = listener, products = builder.products };
        Later(() => Engine.Online, () => listener.OnInitialized(store, store));
    }

    // Runs the action on the first later frame where ready holds.
    static void Later(Func<bool> ready, Action action)
    {
        int frame = Time.frameCount;
        Engine.AddTicker(() =>
        {
            if (Time.frameCount == frame || !ready())
                return true;
            action();
            return false;
        });
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public IStoreListener listener;
        public ProductCollection products { get; set; }

        public void InitiatePurchase(Product p) => Later(() => true, () =>
        {
            if (!ApprovePurchasesForTests)
            {
                listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            p.hasReceipt = true;
            p.receipt = "{\"Store\":\"StandIn\",\"Payload\":\"" + p.definition.id + "\"}";
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
        });

        public T GetExtension<T>() => (T)(object)this;
        public void RestoreTransactions(Action<bool> callback) => callback(true);
    }
}
