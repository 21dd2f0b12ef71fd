/*
 * Connects the Google Play billing plugin to the shop by subscribing to its billing, inventory,
 * purchase and consume events while enabled. All state is static, so every instance shares it and
 * it survives a disable. The flow runs init, then a billing-supported event, then
 * RequestProductData. Its inventory result fills the SKU and owned-purchase lists and rebuilds the
 * ShopIAPMngr product list. PurchaseProductFromIdentifier then consumes a leftover owned purchase
 * or starts a new one, a successful purchase is consumed, and only a successful consume grants
 * currency and saves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace InAppBilling
{
    public class InAppEventListener : MonoBehaviour
    {
        /// <summary>
        /// Set only by the plugin's billing events; while false, RequestProductData and
        /// PurchaseProductFromIdentifier show an unsupported prompt and return without calling the
        /// plugin.
        /// </summary>
        private static bool m_bIsBillingSupported = false;
        /// <summary>
        /// Index into the SKU list of the purchase in progress, or -1 when no matching SKU was
        /// bought in this attempt; a user cancel is reported to analytics only when it is above -1.
        /// </summary>
        private static int m_iCurrentBoughtItemIndex = -1;
        /// <summary>
        /// Title of the SKU last sent to purchaseProduct, used as the analytics label for a cancel.
        /// </summary>
        private static string m_strPurchasedItem = string.Empty;
        /// <summary>
        /// Formatted product ID of the most recent purchase attempt; the 'already own' failure path
        /// consumes this ID.
        /// </summary>
        private static string m_strFormattedProductId = string.Empty;

        /// <summary>
        /// Owned purchases and available SKUs from the last successful inventory query; each
        /// successful query replaces both with the plugin's lists.
        /// </summary>
        private static List<GooglePurchase> m_listPurchasedProducts = new List<GooglePurchase>();
        private static List<GoogleSkuInfo> m_listGoogleSkus = new List<GoogleSkuInfo>();

        public static bool IsProductListLoaded { get; set; }

        protected void OnEnable()
        {
            GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        }

        protected void OnDisable()
        {
            // Remove all event handlers
            GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
            GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        }

        #region Google IAB event listeners

        private void billingSupportedEvent()
        {
            m_bIsBillingSupported = true;
        }

        private void billingNotSupportedEvent(string error)
        {
            Debug.LogError("[Google IAB] Billing Not Supported! error: " + error);

            m_bIsBillingSupported = false;
        }

        /// <summary>
        /// Stores the query result, then rebuilds the shop's product list from each returned SKU,
        /// refreshes an open shop overlay and closes the loading overlay.
        /// </summary>
        private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            m_listPurchasedProducts.Clear();
            m_listPurchasedProducts = purchases;

            m_listGoogleSkus.Clear();
            m_listGoogleSkus = skus;

            // The product list is cleared before the loop so it holds only the SKUs from this
            // query.
            MonoManager<ShopIAPMngr>.Instance.ClearProductList();

            IsProductListLoaded = true;

            for (int i = 0, iCount = skus.Count; i < iCount; i++)
            {
                GoogleSkuInfo googleInfo = skus[i];

                ShopItem.ShopItemStruct shopStruct = new ShopItem.ShopItemStruct();

                // Finds the display name by formatting each ShopConstants.ShopItemProductID entry
                // the same way the query IDs were formatted and comparing it with the SKU's ID; if
                // none matches, Name keeps its default value.
                for (int j = 0, jCount = ShopConstants.ShopItemProductID.Length; j < jCount; j++)
                {
                    if (googleInfo.productId.CompareTo(MonoManager<ShopIAPMngr>.Instance.FormatShopString(ShopConstants.ShopItemProductID[j])) == 0)
                    {
                        shopStruct.Name = ShopConstants.ShopItemList[j];
                        break;
                    }
                }

                shopStruct.FormattedPrice = googleInfo.price;
                // Price keeps the raw micros amount as text, so 990000 micros becomes "990000",
                // while FormattedPrice holds the store's display string.
                shopStruct.Price = googleInfo.priceAmountMicros.ToString();
                shopStruct.ImgPath = string.Empty;
                shopStruct.Amount = 0;

                // Entries are keyed by the SKU's product ID as returned by the store.
                MonoManager<ShopIAPMngr>.Instance.AddToProductList(googleInfo.productId, shopStruct);
            }

            if (BaseCanvas<ShopOverlay>.Instance != null)
            {
                BaseCanvas<ShopOverlay>.Instance.UpdateView();
            }

            MonoManager<ShopIAPMngr>.Instance.CloseLoadingOverlay();
        }

        private void queryInventoryFailedEvent(string error)
        {
            Debug.LogError("[Google IAB] Failed inventory query! error: " + error);

            IsProductListLoaded = false;

            if (BaseCanvas<ShopOverlay>.Instance != null)
            {
                BaseCanvas<ShopOverlay>.Instance.Close();
            }

            MonoManager<ShopIAPMngr>.Instance.CloseLoadingOverlay();
            MonoManager<ShopIAPMngr>.Instance.DisplayPrompt("Store Unavailable", "The Store is currently unavailable, please try again later.");
        }

        private void purchaseSucceededEvent(GooglePurchase purchase)
        {
            // Only a purchase in the Purchased state is consumed; currency is granted later, in
            // consumePurchaseSucceededEvent, not here.
            if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            {
                GoogleIAB.consumeProduct(purchase.productId);
            }
        }

        /// <summary>
        /// Sorts the failure by its error text. With internet, a user cancel goes to analytics, an
        /// 'already own' error consumes the pending product, and any other error shows a generic
        /// prompt. Without internet, the shop closes and a connection prompt is shown.
        /// </summary>
        private void purchaseFailedEvent(string error)
        {
            Debug.LogError("[Google IAB] Purchase failed! error: " + error);

            MonoManager<ShopIAPMngr>.Instance.CloseLoadingOverlay();

            if (Utilities.CheckForInternet())
            {
                if (Utilities.LookForSubstring(error, "user cancel", false))
                {
                    // Reported only when a matching SKU was found and purchaseProduct was called
                    // during this attempt.
                    if (m_iCurrentBoughtItemIndex > -1)
                    {
                        Analytics.StoreBuyIAPCancelled(m_strPurchasedItem);
                    }
                }
                else if (Utilities.LookForSubstring(error, "already own", false))
                {
                    // Consuming the owned copy leads to consumePurchaseSucceededEvent, which
                    // grants the matching currency on success.
                    GoogleIAB.consumeProduct(m_strFormattedProductId);
                }
                else
                {
                    // display failed dialog
                    MonoManager<ShopIAPMngr>.Instance.DisplayPrompt("Shop", "Purchase failed.");
                }
            }
            else
            {
                if (BaseCanvas<ShopOverlay>.Instance != null)
                {
                    BaseCanvas<ShopOverlay>.Instance.Close();
                }

                MonoManager<ShopIAPMngr>.Instance.DisplayPrompt("Shop", "Purchase failed. Please check your internet connection.");
            }
        }

        /// <summary>
        /// Maps the consumed product ID back to its ShopConstants index by formatting each
        /// configured ID, and reads ShopItemProductID, ShopItemList and ItemQuantities at that same
        /// index. Indexes 5 and above add MLBucks and lower ones add coins. If no ID matches,
        /// nothing is granted, but the loading overlay still closes.
        /// </summary>
        private void consumePurchaseSucceededEvent(GooglePurchase purchase)
        {
            for (int i = 0, iCount = ShopConstants.ShopItemProductID.Length; i < iCount; i++)
            {
                string formattedKey = MonoManager<ShopIAPMngr>.Instance.FormatShopString(ShopConstants.ShopItemProductID[i]);

                if (formattedKey.CompareTo(purchase.productId) == 0)
                {
                    Analytics.RecordTransaction(Analytics.TransactionType.PurchaseIAP, ShopConstants.ShopItemList[i]);
                    bool isBucks = (i >= 5);

                    if (isBucks)
                    {
                        int amt = ShopConstants.ItemQuantities[i];

                        // For example, a match at index 6 adds ItemQuantities[6] bucks and records
                        // a bucks currency change with SaveMngr before the prompt is shown.
                        NonMonoManager<PlayerDataMngr>.Instance.AddPlayerBucks(amt);
                        SaveMngr.Instance.AddCurrency(Currency.eBUCKS);

                        MonoManager<ShopIAPMngr>.Instance.DisplayPrompt("Shop", "You have successfully purchased " + amt + " MLBucks.");
                        Analytics.StoreMLBucksBuyConfirmed(ShopConstants.ShopItemList[i]);
                    }
                    else
                    {
                        int amt = ShopConstants.ItemQuantities[i];

                        NonMonoManager<PlayerDataMngr>.Instance.AddPlayerCoins(amt, true);
                        SaveMngr.Instance.AddCurrency(Currency.eCOINS);

                        MonoManager<ShopIAPMngr>.Instance.DisplayPrompt("Shop", "You have successfully purchased " + amt + " Coins.");
                        Analytics.StoreCoinsBuyConfirmed(ShopConstants.ShopItemList[i]);
                    }

                    // Runs after either grant branch, so player data is written once per consumed
                    // product.
                    SaveMngr.Instance.SavePlayerData();
                    
                    break;
                }
            }

            // Placed outside the loop, so the overlay closes whether or not the product ID
            // matched.
            MonoManager<ShopIAPMngr>.Instance.CloseLoadingOverlay();
        }

        private void consumePurchaseFailedEvent(string error)
        {
            Debug.LogError("[Google IAB] Consume product failed! error: " + error);

            MonoManager<ShopIAPMngr>.Instance.CloseLoadingOverlay();

            if (Utilities.CheckForInternet())
            {
                MonoManager<ShopIAPMngr>.Instance.DisplayPrompt("Shop", "Purchase failed.");
            }
            else
            {
                if (BaseCanvas<ShopOverlay>.Instance != null)
                {
                    BaseCanvas<ShopOverlay>.Instance.Close();
                }

                MonoManager<ShopIAPMngr>.Instance.DisplayPrompt("Shop", "Purchase failed. Please check your internet connection.");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Billing stays unsupported until the plugin, started here with automatic signature
        /// verification, raises its billing-supported event.
        /// </summary>
        public static void init()
        {
            GoogleIAB.setAutoVerifySignatures(true);
            GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY");
        }

        /// <summary>
        /// Queries the store for every configured product, formatted with FormatShopString so the
        /// IDs match those compared in the inventory and consume handlers; results arrive in
        /// queryInventorySucceededEvent or queryInventoryFailedEvent.
        /// </summary>
        public static void RequestProductData()
        {
            // No point in continuing if the IAP isn't even supported...
            if (!m_bIsBillingSupported)
            {
                if (BaseCanvas<ShopOverlay>.Instance != null)
                {
                    BaseCanvas<ShopOverlay>.Instance.Close();
                }

                MonoManager<ShopIAPMngr>.Instance.DelayedCloseLoadingOverlay();
                MonoManager<ShopIAPMngr>.Instance.DisplayPrompt("Shop", "In-app billing is not supported. Please check registered Google Account.");
                return;
            }

            List<string> list = new List<string>();

            // Add all items into a list
            for (int i = 0, iCount = ShopConstants.ShopItemProductID.Length; i < iCount; i++)
            {
                list.Add(MonoManager<ShopIAPMngr>.Instance.FormatShopString(ShopConstants.ShopItemProductID[i]));
            }

            GoogleIAB.queryInventory(list.ToArray());
        }

        /// <summary>
        /// Opens the loading overlay, then searches the stored owned purchases for the same
        /// formatted ID. A match is consumed, which grants it through the consume handler, and
        /// removed from the list before the method returns. Otherwise the matching SKU is bought,
        /// and its index and title are recorded for the failure handler.
        /// </summary>
        public static void PurchaseProductFromIdentifier(string p_strIdentifier)
        {
            if (!m_bIsBillingSupported)
            {
                MonoManager<ShopIAPMngr>.Instance.DelayedCloseLoadingOverlay();
                MonoManager<ShopIAPMngr>.Instance.DisplayPrompt("Shop", "In-app billing is not supported. Please check registered Google Account.");
                return;
            }

            BaseCanvas<LoadingOverlay>.Instance.Open();
            // Reset on each attempt so that a cancel after a lookup that found no SKU is not
            // reported.
            m_iCurrentBoughtItemIndex = -1;

            m_strFormattedProductId = MonoManager<ShopIAPMngr>.Instance.FormatShopString(p_strIdentifier);

            // Purchases are tracked in a list. Checks the list first to see if the user
            // purchased the same item (happens when app crashes or user fails to consume purchase)
            if (m_listPurchasedProducts != null && m_listPurchasedProducts.Count > 0)
            {
                GooglePurchase purchase = null;

                for (int i = 0; i < m_listPurchasedProducts.Count; i++)
                {
                    purchase = m_listPurchasedProducts[i];

                    if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased && string.Compare(purchase.productId, m_strFormattedProductId) == 0)
                    {
                        GoogleIAB.consumeProduct(purchase.productId);
                        m_listPurchasedProducts.Remove(purchase);
                        return;
                    }
                }
            }

            // This is where a valid product is purchased...
            if (m_listGoogleSkus != null && m_listGoogleSkus.Count > 0)
            {
                GoogleSkuInfo sku = null;

                for (int i = 0; i < m_listGoogleSkus.Count; i++)
                {
                    sku = m_listGoogleSkus[i];
                    if(string.Compare(sku.productId, m_strFormattedProductId) == 0)
                    {
                        // This index is the SKU's position in m_listGoogleSkus, not in
                        // ShopConstants.
                        m_iCurrentBoughtItemIndex = i;
                        GoogleIAB.purchaseProduct(sku.productId);
                        m_strPurchasedItem = sku.title;
                        break;
                    }
                }
            }
        }

        #endregion
    }
}
