// Stand-in for Prime31's Google In-App Billing (GoogleIAB, GoogleIABManager) and Etcetera (EtceteraAndroidManager).
// Billing answers UNPAID: purchaseProduct raises purchaseFailedEvent on the next frame. Only a test's own
// call (internal, visible to BraroRa.Tests) can make purchases succeed; then purchaseSucceededEvent gets a
// GooglePurchase of that sku. Each purchase prints the store's answer to StandIn.Output
// ("[billing] <sku>: not paid", or ": paid"). init raises billingSupportedEvent; queryInventory raises
// queryInventorySucceededEvent with no purchases and one GoogleSkuInfo (price SkuPrice) per sku asked;
// consumeProduct raises consumePurchaseSucceededEvent with the purchase of that sku, or, when none is owned
// (a consume of every sku on entering the world map), consumePurchaseFailedEvent as the store answers an item
// not owned. Every call is recorded in GoogleIAB.Requests as "method:argument". Events come on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GooglePurchase
    {
        public string packageName;
        public string orderId;
        public string productId;
        public int purchaseState;
        public string originalJson;
        public string signature;
    }

    public class GoogleSkuInfo
    {
        public string productId;
        public string price;
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void RaiseBillingSupported()
        {
            if (billingSupportedEvent != null)
                billingSupportedEvent();
        }

        internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null)
                queryInventorySucceededEvent(purchases, skus);
        }

        internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
        {
            if (purchaseSucceededEvent != null)
                purchaseSucceededEvent(purchase);
        }

        internal static void RaisePurchaseFailed(string error, int response)
        {
            if (purchaseFailedEvent != null)
                purchaseFailedEvent(error, response);
        }

        internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
        {
            if (consumePurchaseSucceededEvent != null)
                consumePurchaseSucceededEvent(purchase);
        }

        internal static void RaiseConsumePurchaseFailed(string error)
        {
            if (consumePurchaseFailedEvent != null)
                consumePurchaseFailedEvent(error);
        }
    }

    public static class GoogleIAB
    {
        internal const string SkuPrice = "1.00";
        // The "user cancelled" response code the failed purchases carry.
        internal const int FailedResponse = 1;

        // Set only by a test's own call: purchases succeed while it is true.
        internal static bool PurchasesSucceed;
        internal static readonly List<string> Requests = new List<string>();

        static readonly Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();
        static int orderCount;

        public static void init(string publicKey)
        {
            Requests.Add("init:" + publicKey);
            StandIn.NextFrame(GoogleIABManager.RaiseBillingSupported);
        }

        public static void queryInventory(string[] skus)
        {
            Requests.Add("queryInventory:" + string.Join(",", skus));
            List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
            foreach (string sku in skus)
                infos.Add(new GoogleSkuInfo { productId = sku, price = SkuPrice });
            StandIn.NextFrame(() => GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), infos));
        }

        public static void setAutoVerifySignatures(bool shouldVerify)
        {
            Requests.Add("setAutoVerifySignatures:" + shouldVerify);
        }

        public static void purchaseProduct(string sku)
        {
            Requests.Add("purchaseProduct:" + sku);
            StandIn.Output.WriteLine("[billing] " + sku + (PurchasesSucceed ? ": paid" : ": not paid"));
            if (!PurchasesSucceed)
            {
                StandIn.NextFrame(() => GoogleIABManager.RaisePurchaseFailed("purchase not paid: " + sku, FailedResponse));
                return;
            }
            orderCount++;
            string orderId = "order-" + orderCount;
            GooglePurchase purchase = new GooglePurchase
            {
                orderId = orderId,
                productId = sku,
                purchaseState = 0,
                originalJson = "{\"orderId\":\"" + orderId + "\",\"productId\":\"" + sku + "\",\"purchaseState\":0}",
                signature = "test-signature",
            };
            owned[sku] = purchase;
            StandIn.NextFrame(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
        }

        public static void consumeProduct(string sku)
        {
            Requests.Add("consumeProduct:" + sku);
            GooglePurchase purchase;
            if (!owned.TryGetValue(sku, out purchase))
            {
                StandIn.NextFrame(() => GoogleIABManager.RaiseConsumePurchaseFailed("item not owned: " + sku));
                return;
            }
            owned.Remove(sku);
            StandIn.NextFrame(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
        }
    }

    public static class EtceteraAndroidManager
    {
        public static event Action<string> alertButtonClickedEvent;
    }
}
