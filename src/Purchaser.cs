/*
 * Wraps Unity IAP: it registers a fixed set of non-consumable products, exposes price lookups and
 * purchase and restore calls, and applies finished purchases through PurchaseSaver. Start stores
 * the instance, keeps the object across scene loads and begins initialisation. UnityPurchasing
 * then calls OnInitialized, which stores the controller and extension provider that the other
 * methods check through IsInitialized. A purchase loads the additive scene named Purchassing, and
 * ProcessPurchase or OnPurchaseFailed unload it and clear IsBuying. Promo product IDs are the base
 * ID plus a promo suffix and grant the same item as the base product.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

//This need to be attached to a persistant GameObject

public class Purchaser : MonoBehaviour, IStoreListener {

    /// <summary>
    /// Static, so a later Purchaser's Start sees an existing controller and skips initialising
    /// again.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public static Purchaser instance;

    public static string s_starterPack = "com.pelnerix.cosmobot.starterpack";
    public static string s_adCleaner = "com.pelnerix.cosmobot.adcleaner";
    public static string s_goldMultiplier = "com.pelnerix.cosmobot.goldmultiplier";
    public static string s_turboLootbox = "com.pelnerix.cosmobot.turbolootbox";
    public static string s_skinAstrobot = "com.pelnerix.cosmobot.astrobot";
    public static string s_skinDevilbot = "com.pelnerix.cosmobot.devilbot";
    public static string s_skinLicornobot = "com.pelnerix.cosmobot.licornobot2";
    public static string s_skinMegabot = "com.pelnerix.cosmobot.megabot";
    public static string s_skinMetalbot = "com.pelnerix.cosmobot.metalbot";
    public static string s_skinLapinobot = "com.pelnerix.cosmobot.lapinobot";
    public static string s_skinBlindobot = "com.pelnerix.cosmobot.blindobot";
    public static string s_skinRocketbot = "com.pelnerix.cosmobot.rocketbot";
    public static string s_skindivino = "com.pelnerix.cosmobot.divinobot";
    public static string s_skinGoldobot = "com.pelnerix.cosmobot.goldobot";
    public static string s_skinMetrobot = "com.pelnerix.cosmobot.metrobot";
    public static string s_skinXelobot = "com.pelnerix.cosmobot.xelobot";

    public static string s_adCleanerpromo = "com.pelnerix.cosmobot.adcleanerpromo";
    public static string s_goldMultiplierpromo = "com.pelnerix.cosmobot.goldmultiplierpromo";
    public static string s_turboLootboxpromo = "com.pelnerix.cosmobot.turbolootboxpromo";
    public static string s_skinAstrobotpromo = "com.pelnerix.cosmobot.astrobotpromo";
    public static string s_skinDevilbotpromo = "com.pelnerix.cosmobot.devilbotpromo";
    /// <summary>
    /// Built from the base ID, so it is always the base ID plus the suffix that ProcessPurchase
    /// strips.
    /// </summary>
    public static string s_skinLicornobotpromo = s_skinLicornobot + "promo";
    public static string s_skinMegabotpromo = "com.pelnerix.cosmobot.megabotpromo";
    public static string s_skinMetalbotpromo = "com.pelnerix.cosmobot.metalbotpromo";
    public static string s_skinLapinobotpromo = "com.pelnerix.cosmobot.lapinobotpromo";
    public static string s_skinBlindobotpromo = "com.pelnerix.cosmobot.blindobotpromo";
    public static string s_skinRocketbotpromo = "com.pelnerix.cosmobot.rocketbotpromo";

    /// <summary>
    /// Set when a purchase is requested and cleared when it completes or fails.
    /// </summary>
    public  bool IsBuying = false;

    /// <summary>
    /// One-shot callback run after a successful ProcessPurchase and then cleared, so it fires for
    /// at most one purchase.
    /// </summary>
    public Action OnPurchaseCompleteAction = null;

    /// <summary>
    /// Base skin IDs only; it stays null until InitializePurchasing builds it, and IsSkin and
    /// ProcessPurchase read it.
    /// </summary>
    List<string> m_skinList;

    void Start () 
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        Debug.Log("Initialise Purchase");
       
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(s_starterPack, ProductType.NonConsumable);
        builder.AddProduct(s_adCleaner, ProductType.NonConsumable);
        builder.AddProduct(s_goldMultiplier, ProductType.NonConsumable);
        builder.AddProduct(s_turboLootbox, ProductType.NonConsumable);

        builder.AddProduct(s_skinAstrobot, ProductType.NonConsumable);
        builder.AddProduct(s_skinBlindobot, ProductType.NonConsumable);
        builder.AddProduct(s_skinDevilbot, ProductType.NonConsumable);
        builder.AddProduct(s_skinLapinobot, ProductType.NonConsumable);
        builder.AddProduct(s_skinLicornobot, ProductType.NonConsumable);
        builder.AddProduct(s_skinMegabot, ProductType.NonConsumable);
        builder.AddProduct(s_skinMetalbot, ProductType.NonConsumable);
        builder.AddProduct(s_skinRocketbot, ProductType.NonConsumable);
        builder.AddProduct(s_skindivino, ProductType.NonConsumable);
        builder.AddProduct(s_skinGoldobot, ProductType.NonConsumable);
        builder.AddProduct(s_skinMetrobot, ProductType.NonConsumable);
        builder.AddProduct(s_skinXelobot, ProductType.NonConsumable);

        // Promo variants are registered with the store but kept out of this list; ProcessPurchase
        // strips the suffix before looking a product up here.
        m_skinList = new List<string>();
        m_skinList.Add(s_skinAstrobot);
        m_skinList.Add(s_skinBlindobot);
        m_skinList.Add(s_skinDevilbot);
        m_skinList.Add(s_skinLapinobot);
        m_skinList.Add(s_skinLicornobot);
        m_skinList.Add(s_skinMegabot);
        m_skinList.Add(s_skinMetalbot);
        m_skinList.Add(s_skinRocketbot);
        m_skinList.Add(s_skindivino);
        m_skinList.Add(s_skinGoldobot);
        m_skinList.Add(s_skinMetrobot);
        m_skinList.Add(s_skinXelobot);

        builder.AddProduct(s_adCleanerpromo, ProductType.NonConsumable);
        builder.AddProduct(s_goldMultiplierpromo, ProductType.NonConsumable);
        builder.AddProduct(s_turboLootboxpromo, ProductType.NonConsumable);

        builder.AddProduct(s_skinAstrobotpromo, ProductType.NonConsumable);
        builder.AddProduct(s_skinBlindobotpromo, ProductType.NonConsumable);
        builder.AddProduct(s_skinDevilbotpromo, ProductType.NonConsumable);
        builder.AddProduct(s_skinLapinobotpromo, ProductType.NonConsumable);
        builder.AddProduct(s_skinLicornobotpromo, ProductType.NonConsumable);
        builder.AddProduct(s_skinMegabotpromo, ProductType.NonConsumable);
        builder.AddProduct(s_skinMetalbotpromo, ProductType.NonConsumable);
        builder.AddProduct(s_skinRocketbotpromo, ProductType.NonConsumable);

        Debug.Log("Product Add");
        // Initialisation finishes asynchronously, through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }
    public bool IsSkin(string product)
    {
        return m_skinList.Contains(product);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    public bool  IsReady()
    {
        return IsInitialized();
    }
    public string GetPricefor(string productId)
    {
        // IDs are lower-cased before lookup; before initialisation or for an unknown ID, the price
        // text is a dash.
        productId = productId.ToLower();
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null)
            {
                return product.metadata.localizedPriceString;
            }
            else
            {
                return "-";
            }
        }
        return "-";
    }
    public float GetfloatPricefor(string productId)
    {
        // Same lookup as GetPricefor, but returns the numeric localised price as a float, or 0
        // when it is unavailable.
        productId = productId.ToLower();
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null)
            {
                return (float)product.metadata.localizedPrice;
            }
            else
            {
                return 0f;
            }
        }
        return 0f;
    }
    public void BuyProductID(string productId)
    {
        Debug.Log("BuyProduct: " + productId);
        if (IsInitialized())
        {
            // Set before the product check and cleared again on each failure path.
            IsBuying = true;
            productId = productId.ToLower();
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // The Purchassing scene is loaded additively while the store processes the
                // request.
                SceneManager.LoadScene("Purchassing", LoadSceneMode.Additive);
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                SceneManager.UnloadSceneAsync("Purchassing");
                IsBuying = false;
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            SceneManager.UnloadSceneAsync("Purchassing");
            IsBuying = false;

        }
    }

    public void CallRestorePurchases()
    {
        Debug.Log("Try Restore Pruchase");
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            SceneManager.UnloadSceneAsync("Purchassing");
            return;
        }

        // Restore runs only on iOS and macOS players, through the Apple extension; on other
        // platforms it logs and clears the purchase string.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Marks a restore in progress; the callback resets it to empty.
            LocalSaveData.instance.PurchaseString = "RESTORE_PURCHASE";
            SceneManager.LoadScene("Purchassing", LoadSceneMode.Additive);

            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Runs when the store reports the restore result; restored products arrive through
            // ProcessPurchase.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                SceneManager.UnloadSceneAsync("Purchassing");
                LocalSaveData.instance.PurchaseString = String.Empty;
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            SceneManager.UnloadSceneAsync("Purchassing");
            LocalSaveData.instance.PurchaseString = String.Empty;
        }
        //force unload scene   
        SceneManager.UnloadSceneAsync("Purchassing");
    }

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
        SceneManager.UnloadSceneAsync("Purchassing");
    }
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
        string product = args.purchasedProduct.definition.id;
        if (product.Contains("promo"))
        {
            // A promo ID is reduced to its base ID by dropping its last five characters, the
            // length of "promo"; e.g. X + "promo" becomes X.
            product = product.Substring(0, product.Length - 5);
        }
        // Each base ID is checked on its own; an ID that matches none of them applies nothing, but
        // the purchase is still reported complete.
        if (string.Equals(product, s_starterPack, StringComparison.Ordinal))
        {
            Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
            PurchaseSaver.BuyStartPack();
        }
        if (string.Equals(product, s_adCleaner, StringComparison.Ordinal))
        {
            Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
            PurchaseSaver.RemoveAds();
        }
        if (string.Equals(product, s_goldMultiplier, StringComparison.Ordinal))
        {
            Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
            PurchaseSaver.GoldBoost();
        }
        if (string.Equals(product, s_turboLootbox, StringComparison.Ordinal))
        {
            Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
            PurchaseSaver.TurboLoot();
        }

        // Skins are unlocked under their own base ID in PurchaseSaver.
        if (m_skinList.Contains(product))
        {
            Debug.Log("ProcessPurchase: PASS. Product: '" + args.purchasedProduct.definition.id + "'");
            PurchaseSaver.UnlockSkin(product);
        }

        if(OnPurchaseCompleteAction != null)
        {
            OnPurchaseCompleteAction();
            OnPurchaseCompleteAction = null;
        }

        Debug.Log("TryUnloadScene");
        IsBuying = false;
        // Unloads the Purchassing scene only if it is currently open, checking every loaded scene.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == "Purchassing")
            {
                SceneManager.UnloadSceneAsync("Purchassing");
            }
        }

        // Complete tells Unity IAP the purchase is fully handled, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        SceneManager.UnloadSceneAsync("Purchassing");
        IsBuying = false;
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public bool IsBuyableItem(string productId)
    {
        if (IsInitialized())
        {
            // Unlike the price methods, the ID is looked up as given, without lower-casing;
            // returns true only when initialised and the store knows the product.
            Product product = m_StoreController.products.WithID(productId);
            if (product != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return false;
    }
}
