// Stand-in for the OpenIAB in-app billing plug-in (namespace OnePF). No store is reached: it answers on a
// later frame, as a real store does. Billing is supported; an inventory query reports every asked SKU with
// no price known and nothing bought; every purchase answers unpaid. Only a test's own call to
// CompletePurchase makes one succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_ONLY_KNOWN, VERIFY_SKIP }

    public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public bool checkInventory = true;
        public string[] prefferedStoreNames = new string[0];
        public string[] availableStoreNames = new string[0];
        public OptionsVerifyMode verifyMode;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
        public SearchStrategy storeSearchStrategy;
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIAB_iOS
    {
        public const string STORE = "appstore";
    }

    public class SkuDetails
    {
        public string Sku;
        public string PriceValue = "";
        public string CurrencyCode = "";
    }

    public class Purchase
    {
        public string Sku;
        public override string ToString() => "Purchase " + Sku;
    }

    public class Inventory
    {
        readonly Dictionary<string, SkuDetails> details = new Dictionary<string, SkuDetails>();
        internal void Add(SkuDetails d) => details[d.Sku] = d;
        public SkuDetails GetSkuDetails(string sku) => details.GetValueOrDefault(sku);
        public override string ToString() => "Inventory of " + string.Join(", ", details.Keys) + ", nothing bought";
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action restoreSucceededEvent;
        public static event Action<string> restoreFailedEvent;

        internal static void BillingSupported() => billingSupportedEvent?.Invoke();
        internal static void InventoryQueried(Inventory inventory) => queryInventorySucceededEvent?.Invoke(inventory);
        internal static void PurchaseSucceeded(Purchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
        internal static void PurchaseFailed(int code, string message) => purchaseFailedEvent?.Invoke(code, message);
    }

    public static class OpenIAB
    {
        // store SKU -> the app's SKU
        static readonly Dictionary<string, string> appSkus = new Dictionary<string, string>();

        public static void init(Options options) => Engine.later.Add(OpenIABEventManager.BillingSupported);

        public static void mapSku(string sku, string storeName, string storeSku) => appSkus[storeSku] = sku;

        public static void queryInventory(string[] skus)
        {
            var inventory = new Inventory();
            foreach (var s in skus) inventory.Add(new SkuDetails { Sku = appSkus.GetValueOrDefault(s, s) });
            Engine.later.Add(() => OpenIABEventManager.InventoryQueried(inventory));
        }

        /// <summary>Nothing is paid here: the store answers that the purchase failed.</summary>
        public static void purchaseProduct(string sku) =>
            Engine.later.Add(() => OpenIABEventManager.PurchaseFailed(6, "Purchase of " + sku + " not paid"));

        /// <summary>For tests only: the store reports that sku was bought.</summary>
        public static void CompletePurchase(string sku) => OpenIABEventManager.PurchaseSucceeded(new Purchase { Sku = sku });
    }
}
