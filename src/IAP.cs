/*
 * Registers six consumable products with Unity Purchasing, starts purchases for them and grants
 * the matching reward when the store confirms one. Start calls InitializePurchasing only while the
 * static store controller is null. Initialization runs asynchronously, and OnInitialized fills
 * both static references, which is what IsInitialized checks. The public buy methods pass a
 * product id to BuyProductID, which starts the store flow only after initialization. The store
 * later reports the outcome through ProcessPurchase or OnPurchaseFailed. Because the references
 * are static, every IAP instance shares one store connection, and a later instance skips
 * initialization.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class IAP : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Shared by all instances, so initialization happens once per app run rather than once per
    /// component.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Each product uses one identifier for the generic, Google Play and Amazon entries, and
    /// ProcessPurchase matches against the generic one.
    /// </summary>
    static string kItem1 = "com.alrevel.tapnbuild3d.noads";
    static string kGooglePlayItem1 = "com.alrevel.tapnbuild3d.noads";
    static string kAmazonItem1 = "com.alrevel.tapnbuild3d.noads";

    static string kItem2 = "com.alrevel.tapnbuild3d.item1";
    static string kGooglePlayItem2 = "com.alrevel.tapnbuild3d.item1";
    static string kAmazonItem2 = "com.alrevel.tapnbuild3d.item1";

    static string kItem3 = "com.alrevel.tapnbuild3d.item2";
    static string kGooglePlayItem3 = "com.alrevel.tapnbuild3d.item2";
    static string kAmazonItem3 = "com.alrevel.tapnbuild3d.item2";

    static string kItem4 = "com.alrevel.tapnbuild3d.item3";
    static string kGooglePlayItem4 = "com.alrevel.tapnbuild3d.item3";
    static string kAmazonItem4 = "com.alrevel.tapnbuild3d.item3";

    static string kItem5 = "com.alrevel.tapnbuild3d.item4";
    static string kGooglePlayItem5 = "com.alrevel.tapnbuild3d.item4";
    static string kAmazonItem5 = "com.alrevel.tapnbuild3d.item4";

    static string kItem6 = "com.alrevel.tapnbuild3d.item6";
    static string kGooglePlayItem6 = "com.alrevel.tapnbuild3d.item6";
    static string kAmazonItem6 = "com.alrevel.tapnbuild3d.item6";

    /// <summary>
    /// Optional; when assigned, it is refreshed after every recognised grant so counts and hidden
    /// offers update at once.
    /// </summary>
    public IAPPanel iapPanel;

    int crystalsType;
    /// <summary>
    /// The null check skips initialization when an earlier instance has already connected.
    /// </summary>
    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
            print("Initializing Purchasing");
        }
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            print("Initialized Purchasing");
            return;
        }

        // The module picks the store for the current platform, and each AddProduct maps the
        // generic id to the store-specific ids for Google Play and Amazon.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(kItem1, ProductType.Consumable, new IDs() { { kGooglePlayItem1, GooglePlay.Name }, { kAmazonItem1, AmazonApps.Name } });
        // Continue adding the consumable product.
        builder.AddProduct(kItem2, ProductType.Consumable, new IDs() { { kGooglePlayItem2, GooglePlay.Name }, { kAmazonItem2, AmazonApps.Name } });
        // Continue adding the consumable product.
        builder.AddProduct(kItem3, ProductType.Consumable, new IDs() { { kGooglePlayItem3, GooglePlay.Name }, { kAmazonItem3, AmazonApps.Name } });
        // Continue adding the consumable product.
        builder.AddProduct(kItem4, ProductType.Consumable, new IDs() { { kGooglePlayItem4, GooglePlay.Name }, { kAmazonItem4, AmazonApps.Name } });
        // Continue adding the consumable product.
        builder.AddProduct(kItem5, ProductType.Consumable, new IDs() { { kGooglePlayItem5, GooglePlay.Name }, { kAmazonItem5, AmazonApps.Name } });
        // Continue adding the consumable product.
        builder.AddProduct(kItem6, ProductType.Consumable, new IDs() { { kGooglePlayItem6, GooglePlay.Name }, { kAmazonItem6, AmazonApps.Name } });
        
        // Returns before the store answers, so a buy made before OnInitialized runs is refused by
        // BuyProductID with "Not initialized".
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Maps type 0 to kItem2, 1 to kItem3, 2 to kItem4 and 3 to kItem5; any other value starts no
    /// purchase.
    /// </summary>
    public void BuyCrystals(int type)
    {
        crystalsType = type;
        if (type == 0)
        {
            BuyProductID(kItem2);
        }
        else if (type == 1)
        {
            BuyProductID(kItem3);
        }
        else if (type == 2)
        {
            BuyProductID(kItem4);
        }
        else if (type == 3)
        {
            BuyProductID(kItem5);
        }
    }

    public void RemoveAds()
    {
        BuyProductID(kItem1);
    }

    public void BuyExtraSlot()
    {
        BuyProductID(kItem6);
    }

    /// <summary>
    /// Only starts the purchase; success arrives later in ProcessPurchase. Every failure path,
    /// including exceptions, is only printed, so callers get no result back.
    /// </summary>
    void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                // WithID returns null for an id that was not registered in InitializePurchasing,
                // and that case goes to the FAIL branch below.
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    print(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    print("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                print("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            print("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void RestorePurchases()
    {
        // Returns early when initialization has not finished, so restore cannot run before
        // OnInitialized.
        if (!IsInitialized())
        {
            print("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Only iPhone and macOS players can restore; other platforms just print a message.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            print("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback only reports whether the restore finished; restored products are
            // delivered through ProcessPurchase.
            apple.RestoreTransactions((result) => {
                print("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            print("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Setting both references here is what makes IsInitialized true and lets buys and restores
        // go ahead.
        print("OnInitialized: PASS");

        // Set the controller
        m_StoreController = controller;

        // Set the extension provider
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Both references stay null, so every later buy or restore reports "Not initialized" until
    /// InitializePurchasing is called again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        print("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Matches the purchased id with an ordinal comparison and grants its reward in memory. It
    /// returns Complete for every product, recognised or not, which tells the store the transaction
    /// is finished.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, kItem1, StringComparison.Ordinal))
        {
            print(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The flag is set before SetupPanel so the panel hides the no-ads offer. Afterwards
            // the bottom UI is realigned for the closed banner.
            GameManagerMy.info.noAds = true;
            AdmobController.info.CloseBannerAd();
            if (iapPanel)
            {
                iapPanel.SetupPanel();
            }
            UIManager.info.SetBottomUIComparedToBanner();
        }

        else if (String.Equals(args.purchasedProduct.definition.id, kItem2, StringComparison.Ordinal))
        {
            print(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Crystal grants: kItem2 adds 3 and kItem3 adds 15 to specialResources[0]; kItem4 adds
            // 3 and kItem5 adds 15 to specialResources[1]. These match BuyCrystals types 0 to 3 in
            // order.
            GameManagerMy.info.specialResources[0]+=3;
            if (iapPanel)
            {
                iapPanel.SetupPanel();
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kItem3, StringComparison.Ordinal))
        {
            print(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            GameManagerMy.info.specialResources[0]+= 15;
            if (iapPanel)
            {
                iapPanel.SetupPanel();
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id,kItem4, StringComparison.Ordinal))
        {
            print(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            GameManagerMy.info.specialResources[1]+= 3;
            if (iapPanel)
            {
                iapPanel.SetupPanel();
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id,kItem5, StringComparison.Ordinal))
        {
            print(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            GameManagerMy.info.specialResources[1]+= 15;
            if (iapPanel)
            {
                iapPanel.SetupPanel();
            }
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kItem6, StringComparison.Ordinal))
        {
            print(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // boughtStuff[0] is the flag that IAPPanel.SetupPanel checks to hide the extra-tool
            // offer. maxTools becomes 3.
            ScoreManagerMy.info.boughtStuff[0] = 1;
            Gameinfo.info.maxTools= 3;
            if (iapPanel)
            {
                iapPanel.SetupPanel();
            }
        }
        else
        {
            print(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            PlayerPrefs.SetInt("Itemss_All", 0);
        }
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        print(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
         product.definition.storeSpecificId, failureReason));
    }
}
