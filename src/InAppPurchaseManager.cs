/*
 * Sells two consumable coin packs and a non-consumable ad removal through Unity IAP on Google
 * Play. Awake keeps the object alive across scene loads, hooks the monetize system's init event,
 * which replaces the default coin pack sizes with remote values, and starts store setup with this
 * object as listener. Once the store calls OnInitialized, the controller is kept and
 * PurchaseProduct can start purchases, and ProcessPurchase then credits coins or turns ads off. A
 * no-ads receipt found at initialization also turns ads off.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

public class InAppPurchaseManager : Singleton<InAppPurchaseManager>, IStoreListener{

    /// <summary>
    /// Public purchase choices; PurchaseProduct maps each value to one of the store ID strings
    /// below.
    /// </summary>
    public enum ProductID
    {
        PocketCoin_1,
        PocketCoin_2,
        NoAds
    }
  
    /// <summary>
    /// Set only in OnInitialized; while it is null, PurchaseProduct does nothing.
    /// </summary>
    private IStoreController m_StoreController;

    

    private static string m_kProductIDPocketCoins_1 = "pocket_coins_01";
    private static string m_kProductIDPocketCoins_2 = "pocket_coins_02";
    private static string m_kProductIDNoAds         = "no_ads";

    /// <summary>
    /// Coins granted per pack; these defaults stand until OnMonetizeSystemInitialiseComplete
    /// overwrites them with remote values.
    /// </summary>
    public static int m_pocketCoins_1 = 25000;
    public static int m_pocketCoins_2 = 60000;
        

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        Velralix.Monetize.MonetizeSystem.OnInitialiseComplete += OnMonetizeSystemInitialiseComplete;
     
        // Starts the asynchronous store setup; the outcome arrives through the IStoreListener
        // methods below.
        Initialized();
    }

    void Start()
    {
        
    }

    public void Initialized()
    {
        var module = StandardPurchasingModule.Instance();
        // This setting only applies when Unity's fake store is in use.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        var builder = ConfigurationBuilder.Instance(module);

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");        
        // Each product uses the same string as its internal ID and its Google Play ID; coin packs
        // are consumable so they can be bought again, while no-ads is non-consumable and keeps a
        // receipt.
        builder.AddProduct(m_kProductIDPocketCoins_1, ProductType.Consumable, new IDs { { m_kProductIDPocketCoins_1, GooglePlay.Name } });
        builder.AddProduct(m_kProductIDPocketCoins_2, ProductType.Consumable, new IDs { { m_kProductIDPocketCoins_2, GooglePlay.Name } });
        builder.AddProduct(m_kProductIDNoAds        , ProductType.NonConsumable, new IDs { { m_kProductIDNoAds, GooglePlay.Name } });

        UnityPurchasing.Initialize(this, builder);
    }

    private void OnMonetizeSystemInitialiseComplete()
    {
        // Values come from the remote user parameters; Convert.ToInt32 turns a null value into 0
        // coins and throws FormatException for a non-numeric string.
        m_pocketCoins_1 = Convert.ToInt32(Singleton<Velralix.Monetize.MonetizeSystem>.Instance.m_userParameters["coinPocketCount_1"]);
        m_pocketCoins_2 = Convert.ToInt32(Singleton<Velralix.Monetize.MonetizeSystem>.Instance.m_userParameters["coinPocketCount_2"]);
    }

    // Metodo de Interface IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        Debug.Log("InAppPurchaseManager ~ OnInitialized");      

        // В случае некорректных данных на бэкенде
        // всегда проверяем куплен ли NoAds и устанвливаем соответствующее значение в пользавательские данные.
        foreach (Product p in controller.products.all) 
        {
            // Ordinal comparison matches the ID exactly; the IsAdsEnable check skips the call when
            // ads are already off.
            if (p.hasReceipt && String.Equals(p.definition.id, m_kProductIDNoAds, StringComparison.Ordinal) && Singleton<PlayerData>.Instance.IsAdsEnable)
            {
                Singleton<MonetizeController>.Instance.SetAdEnable(false);
            }
        }
    }
      
    // Metodo de Interface IStoreListener
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        // Reasons not listed here only produce the generic log line above.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogWarning("OnInitializeFailed: Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:               
                Debug.Log("OnInitializeFailed: Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:              
                Debug.Log("OnInitializeFailed: No products available for purchase!");
                break;
        }
    }

    // Metodo de Interface IStoreListener
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // A cancelled purchase or one already pending shows nothing; every other failure reason
        // opens the "PurchaseFailed" popup.
        switch (p) {
            case PurchaseFailureReason.UserCancelled:
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                break;
            default:
                Singleton<GuiManager>.Instance.ShowView(GuiManager.ViewType.Popup, "PurchaseFailed");
                break;
        }
    }

    // Metodo de Interface IStoreListener
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {     
        // Coins are credited before returning Complete, which tells the store the transaction is
        // finished; an unknown product ID is also marked Complete without granting anything.
        if (String.Equals(e.purchasedProduct.definition.id, m_kProductIDPocketCoins_1, StringComparison.Ordinal))
        {
            Debug.Log("Purchased: " + m_kProductIDPocketCoins_1);
            Singleton<PlayerData>.Instance.Money += m_pocketCoins_1;
        }           
        else if (String.Equals(e.purchasedProduct.definition.id, m_kProductIDPocketCoins_2, StringComparison.Ordinal))
        {      
            Debug.Log("Purchased: " + m_kProductIDPocketCoins_2);
            Singleton<PlayerData>.Instance.Money += m_pocketCoins_2;
        }
        else if (String.Equals(e.purchasedProduct.definition.id, m_kProductIDNoAds, StringComparison.Ordinal))
        {         
            Debug.Log("Purchased: " + m_kProductIDNoAds);
            // The second argument false hides the no-ads button with its animation instead of
            // deactivating it at once.
            Singleton<MonetizeController>.Instance.SetAdEnable(false, false);
        }

        return PurchaseProcessingResult.Complete;
    }
    
    public void PurchaseProduct(ProductID productType)
    {    
        // Before OnInitialized runs, the request is dropped without any message.
        if (m_StoreController != null)
        {
            string productId = string.Empty;
            switch (productType)
            {
                case ProductID.PocketCoin_1:
                    productId = m_kProductIDPocketCoins_1;
                    break;
                case ProductID.PocketCoin_2:
                    productId = m_kProductIDPocketCoins_2;
                    break;
                case ProductID.NoAds:
                    productId = m_kProductIDNoAds;
                    break;
            }

            // If the store has no such product or it can't be bought right now, no purchase starts
            // and no failure popup is shown.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
                m_StoreController.InitiatePurchase(product);
        }
    }
}
