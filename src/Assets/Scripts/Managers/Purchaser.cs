using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class Purchaser : MonoBehaviour, IStoreListener
{
    public static Purchaser instance;

    public static string kProductNoAds = "no_ads";
	public static string kProductNoAdsPlus = "no_adsplus";
	public static string kProductAdFreeContinues = "ad_free_continues";
    public static string kProductCurrencyTier1 = "currency_tier1";
	public static string kProductCurrencyTier2 = "currency_tier2";
	public static string kProductCurrencyTier3 = "currency_tier3";
	
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public Action<string> PurchasePerformed;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            SPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", SystemInfo.deviceUniqueIdentifier);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
		Loading.instance.LoadingComplete += OnLoadingFinished;
    }

	void OnLoadingFinished()
	{
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
	}

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(kProductNoAds, ProductType.NonConsumable);
		builder.AddProduct(kProductNoAdsPlus, ProductType.NonConsumable);
		builder.AddProduct(kProductAdFreeContinues, ProductType.NonConsumable);
		builder.AddProduct(kProductCurrencyTier1, ProductType.Consumable);
		builder.AddProduct(kProductCurrencyTier2, ProductType.Consumable);
		builder.AddProduct(kProductCurrencyTier3, ProductType.Consumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

	public Product GetProductData(string id)
    {
        if (IsInitialized())
        {
            return m_StoreController.products.WithID(id);
        }
        else
        {
            Debug.Log("Error: Trying to get product metadata without store being initialized!");
            return null;
        }
    }

    public void BuyNoAds()
    {
        // Buy the non-consumable product using its general identifier.
        BuyProductID(kProductNoAds);
    }

	public void BuyNoAdsPlus()
	{
		// Buy the non-consumable product using its general identifier.
		BuyProductID(kProductNoAdsPlus);
	}

    public void BuyFreeContinues()
    {
        // Buy the non-consumable product using its general identifier.
        BuyProductID(kProductAdFreeContinues);
    }

    public void BuyCurrency(int tier)
    {
        // Buy the consumable product using its general identifier.
		switch(tier)
		{
			case 1:
				BuyProductID(kProductCurrencyTier1);
				break;

			case 2:
				BuyProductID(kProductCurrencyTier2);
				break;

			case 3:
				BuyProductID(kProductCurrencyTier3);
				break;

			default:
				break;
		}
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }

        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A product has been purchased by this user.
        if (args.purchasedProduct != null)
        {
            Debug.Log(args.purchasedProduct.receipt);
            Debug.Log("Has receipt:" + args.purchasedProduct.hasReceipt);

            Sounds.instance.Buy();
        }


        if (String.Equals(args.purchasedProduct.definition.id, kProductNoAds, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("You just removed the ads: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SPlayerPrefs.SetString(kProductNoAds, "1");

            PurchasePerformed(kProductNoAds);
            AnalyticsController.instance.SendPurchaseAction(AnalyticsController.IAPAction.NoAds, kProductNoAds);
        }

		else  if (String.Equals(args.purchasedProduct.definition.id, kProductNoAdsPlus, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("You just removed the ads and got no ad continues: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			SPlayerPrefs.SetString(kProductNoAdsPlus, "1");

			PurchasePerformed(kProductNoAdsPlus);
			AnalyticsController.instance.SendPurchaseAction(AnalyticsController.IAPAction.NoAds, kProductNoAdsPlus);
		}

		// Or ad free continues has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, kProductAdFreeContinues, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("You just got ad free continues: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            SPlayerPrefs.SetString(kProductAdFreeContinues, "1");

            PurchasePerformed(kProductAdFreeContinues);
			AnalyticsController.instance.SendPurchaseAction(AnalyticsController.IAPAction.NoAds, kProductAdFreeContinues);
		}
        else if (String.Equals(args.purchasedProduct.definition.id, kProductCurrencyTier1, StringComparison.Ordinal))
        {
            GameController.instance.AddCurrency(500);
            PurchasePerformed(kProductCurrencyTier1);
            AnalyticsController.instance.SendPurchaseAction(AnalyticsController.IAPAction.Currency, kProductCurrencyTier1);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductCurrencyTier2, StringComparison.Ordinal))
		{
			GameController.instance.AddCurrency(1200);
			PurchasePerformed(kProductCurrencyTier2);
			AnalyticsController.instance.SendPurchaseAction(AnalyticsController.IAPAction.Currency, kProductCurrencyTier2);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, kProductCurrencyTier3, StringComparison.Ordinal))
		{
			GameController.instance.AddCurrency(2000);
			PurchasePerformed(kProductCurrencyTier3);
			AnalyticsController.instance.SendPurchaseAction(AnalyticsController.IAPAction.Currency, kProductCurrencyTier3);
		}

		// Or ... an unknown product has been purchased by this user.
		else
        {
            PurchasePerformed(null);
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        PurchasePerformed(null);
    }
}
