// Stand-in for the Prime31 Google In-App Billing plug-in (GoogleIAB, GoogleIABManager,
// GooglePurchase, GoogleSkuInfo). Billing answers unpaid: a purchase fails as not paid unless a
// test called GoogleIAB.SetPaidForTest(true). The events are raised on the next frame, as the
// store's answers would come back from the device.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GooglePurchase
{
    public enum GooglePurchaseState
    {
        Purchased,
        Canceled,
        Refunded
    }

    public string productId;
    public GooglePurchaseState purchaseState;
}

public class GoogleSkuInfo
{
    public string productId;
    public string title;
    public string price;
    public long priceAmountMicros;
}

public static class GoogleIAB
{
    public const long DEFAULT_PRICE_MICROS = 990000;

    // Store prices in micros (US dollars) keyed by the sku's last part; a sku not listed costs DEFAULT_PRICE_MICROS.
    public static readonly Dictionary<string, long> PriceMicros = new Dictionary<string, long>
    {
        { "smallcup", 1990000 }, { "mediumcup", 9990000 },
        { "largecup", 19990000 }, { "jumbocup", 49990000 },
        { "megacup", 99990000 }, { "smallstack", 1990000 },
        { "mediumstack", 9990000 }, { "largestack", 19990000 },
        { "jumbostack", 49990000 }, { "megastack", 99990000 },
    };

    private static bool s_bPaid = false;
    // Products bought and not consumed yet.
    private static readonly List<GooglePurchase> s_listOwned = new List<GooglePurchase>();

    // Test-only: whether the next purchases are paid for.
    public static void SetPaidForTest(bool p_bPaid)
    {
        s_bPaid = p_bPaid;
    }

    public static void init(string p_strPublicKey)
    {
        GoogleIABManager.Post(() => GoogleIABManager.billingSupportedEvent?.Invoke());
    }

    public static void setAutoVerifySignatures(bool p_bVerify)
    {
    }

    public static void queryInventory(string[] p_astrSkus)
    {
        List<GoogleSkuInfo> listSkus = new List<GoogleSkuInfo>();
        foreach (string strSku in p_astrSkus)
        {
            long lMicros;
            if (!PriceMicros.TryGetValue(strSku.Substring(strSku.LastIndexOf('.') + 1), out lMicros))
            {
                lMicros = DEFAULT_PRICE_MICROS;
            }
            listSkus.Add(new GoogleSkuInfo
            {
                productId = strSku,
                title = strSku.Substring(strSku.LastIndexOf('.') + 1),
                price = "$" + (lMicros / 1000000.0).ToString("0.00", CultureInfo.InvariantCulture),
                priceAmountMicros = lMicros
            });
        }
        List<GooglePurchase> listPurchases = new List<GooglePurchase>(s_listOwned);
        GoogleIABManager.Post(() => GoogleIABManager.queryInventorySucceededEvent?.Invoke(listPurchases, listSkus));
    }

    public static void purchaseProduct(string p_strSku)
    {
        if (!s_bPaid)
        {
            GoogleIABManager.Post(() => GoogleIABManager.purchaseFailedEvent?.Invoke("Purchase not completed: not paid"));
        }
        else if (s_listOwned.Exists(p => p.productId == p_strSku))
        {
            GoogleIABManager.Post(() => GoogleIABManager.purchaseFailedEvent?.Invoke("Unable to buy item: item already owned"));
        }
        else
        {
            GooglePurchase purchase = new GooglePurchase { productId = p_strSku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
            s_listOwned.Add(purchase);
            GoogleIABManager.Post(() => GoogleIABManager.purchaseSucceededEvent?.Invoke(purchase));
        }
    }

    public static void consumeProduct(string p_strSku)
    {
        GooglePurchase purchase = s_listOwned.Find(p => p.productId == p_strSku);
        if (purchase == null)
        {
            GoogleIABManager.Post(() => GoogleIABManager.consumePurchaseFailedEvent?.Invoke("Unable to consume item: item not owned"));
            return;
        }
        s_listOwned.Remove(purchase);
        GoogleIABManager.Post(() => GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(purchase));
    }
}

// Holds the billing events and raises the queued ones in its Update (one hidden object that
// survives scene loads, made when first needed).
public class GoogleIABManager : MonoBehaviour
{
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<GooglePurchase> purchaseSucceededEvent;
    public static Action<string> purchaseFailedEvent;
    public static Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;

    private static GoogleIABManager s_instance;
    private static readonly List<Action> s_listPending = new List<Action>();

    public static void Post(Action p_event)
    {
        if (s_instance == null)
        {
            // A torn-down player loses what was queued for it.
            s_listPending.Clear();
            GameObject go = new GameObject("GoogleIABManager");
            DontDestroyOnLoad(go);
            s_instance = go.AddComponent<GoogleIABManager>();
        }
        s_listPending.Add(p_event);
    }

    private void Update()
    {
        Action[] aEvents = s_listPending.ToArray();
        s_listPending.Clear();
        foreach (Action raise in aEvents)
        {
            raise();
        }
    }
}

namespace Prime31
{
    // Stand-in for Prime31's on-screen debug GUI base; src/TestUi.cs uses none of its members.
    public class MonoBehaviourGUI : MonoBehaviour
    {
    }
}
