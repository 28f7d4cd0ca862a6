/*
 * Sets up in-app billing through OpenIAB, holds the weapon stat table and records weapon ownership
 * in PlayerPrefs. Start configures and initializes the store and fills listWeaponData. When the
 * store reports billing support, an inventory query runs, and its result fills the price and
 * currency strings. BuyItem starts a purchase whose outcome comes back through
 * purchaseSucceededEvent, which sets the bought weapon's _owned key. The object survives scene
 * loads, so these handlers stay subscribed across scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using OnePF;

public class DataManager : MonoBehaviour
{
    // Weapon datas in inspector
    [Header ("GameData")]
    public  Dictionary<Enums.WeaponName, WeaponData>    listWeaponData = new Dictionary<Enums.WeaponName, WeaponData>();
    /// <summary>
    /// These price strings keep their inspector values until a successful inventory query
    /// overwrites them.
    /// </summary>
    public  string                                      currency;
    public  string                                      priceVector;
    public  string                                      priceMZA9;
    public  string                                      price441Z;

    // Initialize status
    private bool                                        OpenIABisInitialized = false;

    /// <summary>
    /// The OpenIAB events are static, so handlers are added on enable and removed on disable. This
    /// avoids duplicate calls after re-enabling and calls into a disabled component.
    /// </summary>
    void OnEnable()
    {
        OpenIABEventManager.billingSupportedEvent       += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent    += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent+= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent   += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent      += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent         += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent  += consumePurchaseFailedEvent;
        OpenIABEventManager.restoreSucceededEvent       += restoreSucceededEvent;
        OpenIABEventManager.restoreFailedEvent          += restoreFailedEvent;
    }
    
    /// <summary>
    /// Mirrors OnEnable one for one, so any new subscription needs its removal here too.
    /// </summary>
    void OnDisable()
    {
        OpenIABEventManager.billingSupportedEvent       -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent    -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent-= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent   -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent      -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent         -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent  -= consumePurchaseFailedEvent;
        OpenIABEventManager.restoreSucceededEvent       -= restoreSucceededEvent;
        OpenIABEventManager.restoreFailedEvent          -= restoreFailedEvent;
    }

    // Use this for initialization
    void Start ()
    {
        // Kept across scene loads, so OnDisable does not fire on a scene change and billing
        // callbacks keep arriving.
        DontDestroyOnLoad(gameObject);
        OpenIABisInitialized = false;
        var options = new Options();
        //Disable automatic inventory checking when initializing. Default value is true
        options.checkInventory = false;
        //List of available stores to use when pick a billing service. SearchStategy used by default.
        options.prefferedStoreNames = new[] {OpenIAB_Android.STORE_GOOGLE, OpenIAB_iOS.STORE};
        //List of available stores to discover in the background for available configured billing service.
        //This is necessary to support multiple stores (e.g. Apple AppStore and GooglePlay) for same APK/bundle
        options.availableStoreNames = new[] {OpenIAB_Android.STORE_GOOGLE, OpenIAB_iOS.STORE};
        //Store keys are necessary to validate security signature of the purchase operation. Moved to the separate class for security reasons.
        options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        // The Google Play key from Consts lets OpenIAB verify purchase signatures under
        // VERIFY_EVERYTHING.
        options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, Consts.GOOGLE_STORE);
        options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
        OpenIAB.init(options);                  // Create store
        // Maps each internal Consts key to its Google Play product ID; the same three IDs are
        // queried in billingSupportedEvent.
        OpenIAB.mapSku(Consts.KEY_VECTOR, OpenIAB_Android.STORE_GOOGLE, "hg_vector");
        OpenIAB.mapSku(Consts.KEY_MZA9, OpenIAB_Android.STORE_GOOGLE, "rf_mza9");
        OpenIAB.mapSku(Consts.KEY_441Z, OpenIAB_Android.STORE_GOOGLE, "sg_441z");

        // Set weapon datas
        listWeaponData.Add(Enums.WeaponName.Handgun_Berreta, 
                            new WeaponData(Enums.WeaponName.Handgun_Berreta,
                                           "Baret 92F", 25, 83, 0.6f, 15, 100));

        listWeaponData.Add(Enums.WeaponName.Handgun_Magnum, 
                            new WeaponData(Enums.WeaponName.Handgun_Magnum,
                                            "Callahan M29", 85, 95, 1f, 6, 100));

        listWeaponData.Add(Enums.WeaponName.Handgun_Glock, 
                            new WeaponData(Enums.WeaponName.Handgun_Glock, 
                                            "Clock 17", 40, 78, 0.45f, 17, 100));

        listWeaponData.Add(Enums.WeaponName.Handgun_Colt, 
                            new WeaponData(Enums.WeaponName.Handgun_Colt, 
                                            "Cold 11977", 70, 80, 0.8f, 7, 100));

        listWeaponData.Add(Enums.WeaponName.Handgun_Vector, 
                            new WeaponData(Enums.WeaponName.Handgun_Vector, 
                                            "Criss Fector", 65, 75, 0.25f, 50, 100));

        bool equippedItemInitialized    = false;
        // Looks for any weapon that is both owned and equipped. The keys are the weapon type text
        // plus a suffix, read with a default of 0.
        foreach (WeaponData wpnData in listWeaponData.Values)
        {
            if (PlayerPrefs.GetInt(wpnData.weaponType + "_owned", 0) == 1 && PlayerPrefs.GetInt(wpnData.weaponType + "_equipped", 0) == 1)
            {
                equippedItemInitialized = true;
            }
        }

        // With no owned and equipped handgun, the key Handgun_Berreta_equipped is set to 1. Its
        // _owned key is left unchanged and other equipped flags are not cleared.
        if (!equippedItemInitialized)
        {
            PlayerPrefs.SetInt(Enums.WeaponName.Handgun_Berreta + "_equipped", 1);
            Logger.Log("Berreta Equipped");
        }

        // These entries are added after the fallback check, so they never count toward it.
        listWeaponData.Add(Enums.WeaponName.Rifle_Pindat_SSZ, 
                            new WeaponData(Enums.WeaponName.Rifle_Pindat_SSZ, 
                                            "Pindat SSZ", 30, 80, 0.2f, 30, 100));

        listWeaponData.Add(Enums.WeaponName.Rifle_MA41, 
                            new WeaponData(Enums.WeaponName.Rifle_MA41, 
                                            "MA41", 75, 85, 0.13f, 30, 300));

        listWeaponData.Add(Enums.WeaponName.Rifle_63G, 
                            new WeaponData(Enums.WeaponName.Rifle_63G, 
                                            "63G", 60, 87, 0.1f, 25, 250));

        listWeaponData.Add(Enums.WeaponName.Rifle_4AK_A7, 
                            new WeaponData(Enums.WeaponName.Rifle_4AK_A7, 
                                            "4K-A7", 95, 70, 0.15f, 45, 600));

        listWeaponData.Add(Enums.WeaponName.Rifle_MZA9, 
                            new WeaponData(Enums.WeaponName.Rifle_MZA9, 
                                            "MZA9", 120, 95, 0.17f, 100, 1500));

        listWeaponData.Add(Enums.WeaponName.Shotgun_Reminkton_B70, 
                            new WeaponData(Enums.WeaponName.Shotgun_Reminkton_B70, 
                                            "Reminkton B70", 70, 65, 1, 7, 50));

        listWeaponData.Add(Enums.WeaponName.Shotgun_Belleni_MA, 
                            new WeaponData(Enums.WeaponName.Shotgun_Belleni_MA, 
                                            "Belleni MA", 125, 70, 0.8f, 7, 150));

        listWeaponData.Add(Enums.WeaponName.Shotgun_Alder_4110, 
                            new WeaponData(Enums.WeaponName.Shotgun_Alder_4110, 
                                            "Alder 4110", 115, 95, 1, 8, 175));

        listWeaponData.Add(Enums.WeaponName.Shotgun_SP4S_1Z, 
                            new WeaponData(Enums.WeaponName.Shotgun_SP4S_1Z, 
                                            "SP4S 1Z", 220, 80, 0.7f, 8, 225));

        listWeaponData.Add(Enums.WeaponName.Shotgun_44_1Z, 
                            new WeaponData(Enums.WeaponName.Shotgun_44_1Z, 
                                            "44-1Z", 190, 75, 0.5f, 20, 600));

        
    }
    
    // Update is called once per frame
    void Update ()
    {
    }

    // Return weapon data from a particular weapon
    public  WeaponData      GetWeaponData (Enums.WeaponName weaponName)
    {
        // The indexer throws KeyNotFoundException for a weapon not added in Start.
        return listWeaponData[weaponName];
    }

    /// <summary>
    /// Starts an asynchronous purchase; the outcome arrives later through purchaseSucceededEvent or
    /// purchaseFailedEvent, not as a return value.
    /// </summary>
    public void BuyItem(string itemSKU)
    {
        OpenIAB.purchaseProduct(itemSKU);
    }
    #region OPEN_IAB

    /// <summary>
    /// The store is ready, so this marks initialization and queries the three product IDs, since
    /// checkInventory was turned off in Start. The answer arrives in queryInventorySucceededEvent
    /// or queryInventoryFailedEvent.
    /// </summary>
    private void    billingSupportedEvent()
    {
        Logger.Log("billingSupportedEvent");
        OpenIABisInitialized    = true;
        string[] skus = new string[] {"hg_vector", "rf_mza9", "sg_441z"};
        OpenIAB.queryInventory(skus);
    }
    
    /// <summary>
    /// Only logs; prices stay at their inspector values and purchases are not blocked here.
    /// </summary>
    private void    billingNotSupportedEvent(string error)
    {
        Logger.Log("billingNotSupportedEvent: " + error);
    }

    /// <summary>
    /// Copies display prices for the three products, taking the currency code from MZA9 alone and
    /// using it for all three. A null inventory leaves every field unchanged.
    /// </summary>
    private void    queryInventorySucceededEvent(Inventory inventory)
    {
        Logger.Log("queryInventorySucceededEvent: " + inventory);
        if (inventory != null)
        {
            this.priceVector                    = inventory.GetSkuDetails(Consts.KEY_VECTOR).PriceValue;
            this.priceMZA9                      = inventory.GetSkuDetails(Consts.KEY_MZA9).PriceValue;
            this.price441Z                      = inventory.GetSkuDetails(Consts.KEY_441Z).PriceValue;

            this.currency                       = inventory.GetSkuDetails(Consts.KEY_MZA9).CurrencyCode;
        }
    }

    /// <summary>
    /// Logs only, and the price fields keep their previous values.
    /// </summary>
    private void    queryInventoryFailedEvent(string error)
    {
        Logger.Log("queryInventoryFailedEvent: " + error);
    }
    
    /// <summary>
    /// Looks up the bought product ID and sets that weapon's _owned key to 1, for example
    /// Handgun_Vector_owned for hg_vector. An ID with no matching case changes nothing.
    /// </summary>
    private void    purchaseSucceededEvent(Purchase purchase)
    {
        Logger.Log("purchaseSucceededEvent: " + purchase);
        var sku                             = purchase.Sku; 

        switch (sku)
        {
            case "hg_vector":
                Logger.Log("Vector bought!");
                PlayerPrefs.SetInt(Enums.WeaponName.Handgun_Vector + "_owned", 1);
                break;
            
            case "rf-mza9":
                Logger.Log("MZA9 bought!");
                PlayerPrefs.SetInt(Enums.WeaponName.Rifle_MZA9 + "_owned", 1);
                break;

            case "sg-441z":
                Logger.Log("44-1Z bought!");
                PlayerPrefs.SetInt(Enums.WeaponName.Shotgun_44_1Z + "_owned", 1);
                break;
        }
    }
    
    
    /// <summary>
    /// Logs the message only; errorCode is not used and no ownership changes.
    /// </summary>
    private void    purchaseFailedEvent(int errorCode, string errorMessage)
    {
        Logger.Log("purchaseFailedEvent: " + errorMessage);
    }
    
    /// <summary>
    /// Consume and restore results below are only logged, and no ownership changes for them.
    /// </summary>
    private void    consumePurchaseSucceededEvent(Purchase purchase)
    {
        Logger.Log("consumePurchaseSucceededEvent: " + purchase);
    }
    
    private void    consumePurchaseFailedEvent(string error)
    {
        Logger.Log("consumePurchaseFailedEvent: " + error);
    }

    private void    restoreSucceededEvent()
    {
        Logger.Log("restoreSucceededEvent: Succeed");
    }

    private void    restoreFailedEvent(string error)
    {
        Logger.Log("restoreFailedEvent: " + error);
    }

    #endregion
}
