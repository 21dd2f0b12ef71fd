/*
 * Drives one shop entry's UI and its buy button. OnEnable caches the image object, the price text,
 * and the background Image and layout group, so SetUpUI, UpdateUI and SetBgHeight need it to have
 * run first. SetUpUI picks the coin or bucks look, and UpdateUI fills the labels and picture from
 * the shop manager's data and the ShopConstants arrays at m_idxNumber. OnClickBuy logs an attempt,
 * then starts a purchase only when the device is online and the items are loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[System.Serializable]
public class ShopItem : MonoBehaviour
{
    #region ShopItem struct
    public class ShopItemStruct
    {
        public int Idx;
        public string Name;
        public string ImgPath;
        public string FormattedPrice;
        public string Price;
        public int Amount;
    }

    public enum ShopItemType
    {
        Coins,
        Bucks,
    }
    #endregion

    [SerializeField]
    public int m_idxNumber;

    [SerializeField]
    private Transform m_bgCoins;
    [SerializeField]
    private Transform m_bgBucks;
    [SerializeField]
    private Transform m_bgToUse;
    [SerializeField]
    private Transform m_iconCoin;
    [SerializeField]
    private Transform m_iconBuck;
    [SerializeField]
    private Image m_img;
    [SerializeField]
    private Text m_txtName;
    [SerializeField]
    private Text m_txtAmount;
    [SerializeField]
    private Button m_btnBuy;
    [SerializeField]
    private GameObject m_tBestBuyDisplay;

    private GameObject m_imgGameObject = null;
    private Text m_txtFormattedPrice = null;
    private Image m_bgImgToUse = null;
    private VerticalLayoutGroup m_bgLayoutToUse = null;
    private string[] m_frameSrcPath = { "box_yellow", "box_green" };

    private List<ShopItemStruct> m_lShopItems = new List<ShopItemStruct>();

    public ShopItemType Currency { get; set; }

    public string Identifier { get; set; }

    void OnEnable()
    {
        // Each lookup runs only once, because the null checks keep cached references across
        // disable and enable cycles.
        if (m_imgGameObject == null)
            m_imgGameObject = m_img.gameObject;

        if (m_txtFormattedPrice == null)
            m_txtFormattedPrice = m_btnBuy.transform.GetComponentInChildren<Text>();

        if (m_bgImgToUse == null)
            m_bgImgToUse = m_bgToUse.GetComponent<Image>();
        if (m_bgLayoutToUse == null)
            m_bgLayoutToUse = m_bgToUse.GetComponent<VerticalLayoutGroup>();
    }

    void Start()
    {
        SetBgHeight();
    }

    public void SetUpUI()
    {
        // Both template backgrounds and the best-buy badge are hidden, and only their sprites are
        // reused below.
        m_bgCoins.gameObject.SetActive(false);
        m_bgBucks.gameObject.SetActive(false);
        m_tBestBuyDisplay.SetActive(false);

        Dictionary<string, ShopItemStruct> shopItems = MonoManager<ShopIAPMngr>.Instance.GetShopItemInfo();

        if (Currency == ShopItemType.Coins)
        {
            // Copies the chosen sprite onto the shared background Image.
            m_bgImgToUse.sprite = m_bgCoins.GetComponent<Image>().sprite;
            m_iconCoin.gameObject.SetActive(true);
        }
        else
        {
            m_bgImgToUse.sprite = m_bgBucks.GetComponent<Image>().sprite;
            m_iconBuck.gameObject.SetActive(true);
        }
    }

    public void OnClickBuy()
    {
        Dictionary<string, ShopItemStruct> shopItems = MonoManager<ShopIAPMngr>.Instance.GetShopItemInfo();
        if (Currency == ShopItemType.Coins)
        {
            // The attempt is logged before the connectivity and loaded-items checks, so it is
            // recorded even when no purchase starts.
            Analytics.StoreCoinsBuyAttempt(ShopConstants.ShopItemList[m_idxNumber]);
        }
        else
        {
            Analytics.StoreMLBucksBuyAttempt(ShopConstants.ShopItemList[m_idxNumber]);
        }

        if (Utilities.CheckForInternet())
        {
            // An empty dictionary means no product info is available, so a warning prompt appears
            // instead of a purchase.
            if (shopItems.Count > 0)
            {
                MonoManager<ShopIAPMngr>.Instance.PurchaseProductFromIdentifier(ShopConstants.ShopItemProductID[m_idxNumber]);
                // This method opens the loading overlay but never closes it.
                BaseCanvas<LoadingOverlay>.Instance.Open();
            }
            else
            {
                ShowWarningItemsNotLoaded();
            }
        }
        else
        {
            Utilities.PromptCheckForInternet("SHOP");
        }
    }

    private void ShowWarningItemsNotLoaded()
    {
        BaseCanvas<PromptOverlay>.Instance.Open("Warning", "Shop Items are not loaded!", null);
    }

    private void SetBgHeight()
    {
        // On phones the layout's top padding becomes 520; on tablets the padding stays unchanged.
        if (Utilities.CheckIfTablet() == false)
        {
            m_bgLayoutToUse.padding.top = m_bgIphoneHeight;
        }
    }

    private const int m_bgIphoneHeight = 520;

    public void UpdateUI(ShopItemStruct p_shopItem)
    {
        m_txtName.text = p_shopItem.Name;

        m_txtFormattedPrice.text = p_shopItem.FormattedPrice;

        // The amount comes from ShopConstants by index, not from p_shopItem.Amount.
        m_txtAmount.text = ShopConstants.ItemQuantities[m_idxNumber].ToString();

        m_imgGameObject.SetActive(true);

        // The image key is taken from ShopItemImage at the same index.
        m_img.sprite = MonoManager<ImageRefMngr>.Instance.GetShopItem(ShopConstants.ShopItemImage[m_idxNumber]);
    }

    public void SetItemAsBestBuy(bool p_bItemBestBuy)
    {
        if (p_bItemBestBuy)
        {
            m_tBestBuyDisplay.SetActive(true);
        }
        else
        {
            m_tBestBuyDisplay.SetActive(false);
        }
    }
}
