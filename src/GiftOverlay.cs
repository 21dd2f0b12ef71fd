/*
 * Shows the current gift bundle from GiftManager and lets the player claim each gift in it. The
 * coin and bucks items are single fixed entries. Boosters and card packs are cloned from templates
 * into the scroll content. A claim grants the reward, saves it and opens a prompt or pack-opening
 * view with CheckForDismissal as its callback. CheckForDismissal checks the items, and once none
 * is still Active it removes the bundle, then loads the next bundle or closes the overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using boost;
using card;

public class GiftOverlay : BaseAnimatedOverlay<GiftOverlay>
{
    [SerializeField]
    private Text m_textTitle;

    [SerializeField]
    private Text m_textDescription;

    [SerializeField]
    private ScrollRect m_scrollRect;

    [SerializeField]
    private Transform m_content;

    [SerializeField]
    private GiftItem m_templateGiftCoin;

    [SerializeField]
    private GiftItem m_templateGiftBuck;

    [SerializeField]
    private GiftItem m_templateGiftBooster;

    [SerializeField]
    private GiftItem m_templateGiftCardpack;

    [SerializeField]
    private Button m_btnClose;

    private GiftItem m_giftCoin;
    private GiftItem m_giftBuck;

    private List<GiftItem> m_listGiftBooster;
    private List<GiftItem> m_listGiftCardpack;

    private GiftItem m_activeGift;

    protected override void Awake()
    {
        base.Awake();

        m_listGiftBooster = new List<GiftItem>();
        m_listGiftCardpack = new List<GiftItem>();

        // The coin and bucks templates are used directly, so there is one item of each that is
        // reset and set up again for each bundle.
        m_giftCoin = m_templateGiftCoin;
        m_giftBuck = m_templateGiftBuck;

        // attach boostview
        GameObject objBoost = Instantiate(Resources.Load("Prefabs/Card/BoostView")) as GameObject;

        // The booster and pack templates each get a preview view as their first child, centred
        // with 0.5 anchors. Every clone made in FillContent copies that view.
        objBoost.GetComponent<BoostView>().m_BoosterIndex = 1;
        objBoost.GetComponent<BoostView>().SetBtnInfoActive(true);
        objBoost.transform.SetParent(m_templateGiftBooster.transform);
        objBoost.transform.SetAsFirstSibling();
        objBoost.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
        objBoost.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
        objBoost.transform.localPosition = Vector2.zero;
        objBoost.transform.localScale = Vector3.one;

        // attach cardpack
        GameObject objCardpack = Instantiate(Resources.Load("Prefabs/Card/CardPackView")) as GameObject;

        objCardpack.GetComponent<CardPack>().m_CardPackIndex = 1;
        objCardpack.transform.SetParent(m_templateGiftCardpack.transform);
        objCardpack.transform.SetAsFirstSibling();
        objCardpack.GetComponent<RectTransform>().anchorMin = Vector2.one * 0.5f;
        objCardpack.GetComponent<RectTransform>().anchorMax = Vector2.one * 0.5f;
        objCardpack.transform.localPosition = Vector2.zero;
        objCardpack.transform.localScale = Vector3.one;

        // The templates are reset after the views are attached.
        m_templateGiftBooster.ResetItem();
        m_templateGiftCardpack.ResetItem();
    }

    private void ClearContent()
    {
        // The fixed items are reset rather than destroyed; only the cloned booster and pack items
        // are removed.
        m_giftCoin.ResetItem();
        m_giftBuck.ResetItem();

        for (int i = 0; i < m_listGiftBooster.Count; ++i)
        {
            Destroy(m_listGiftBooster[i].gameObject);
        }

        for (int i = 0; i < m_listGiftCardpack.Count; ++i)
        {
            Destroy(m_listGiftCardpack[i].gameObject);
        }

        m_listGiftBooster.Clear();
        m_listGiftCardpack.Clear();
    }

    public override void Close()
    {
        base.Close();

        // Clearing on close means no cloned items are left over for the next Open.
        ClearContent();
    }

    public override void Open()
    {
        base.Open();

        FillContent();
    }

    private void FillContent()
    {
        ClearContent();

        Bundle bundle = GiftManager.Instance.GetCurrentBundle();

        if (m_textTitle != null)
        {
            m_textTitle.text = bundle.bundleName;
        }

        if (m_textDescription != null)
        {
            m_textDescription.text = bundle.message;
        }

        List<Gift> gifts = bundle.gifts;

        for (int i = 0; i < gifts.Count; ++i)
        {
            Gift gift = gifts[i];
            // Coins and bucks each fill the one fixed item, so a later gift of the same type
            // overwrites an earlier one. CARDS gifts add nothing to the view.
            switch ((GiftManager.GiftType)gift.type)
            {
                case GiftManager.GiftType.COINS:
                    m_giftCoin.Setup(gift);
                    break;
                case GiftManager.GiftType.BUCKS:
                    m_giftBuck.Setup(gift);
                    break;
                case GiftManager.GiftType.BOOSTS:
                    GameObject objBoost = Instantiate(m_templateGiftBooster.gameObject) as GameObject;
                    objBoost.GetComponent<GiftItem>().Setup(gift);
                    objBoost.transform.SetParent(m_content);
                    objBoost.transform.localScale = Vector3.one;

                    m_listGiftBooster.Add(objBoost.GetComponent<GiftItem>());
                    break;
                case GiftManager.GiftType.PACKS:

                    // A pack gift with a count of 3 makes three separate items, each set up from
                    // the same gift.
                    int cntCardPack = gift.count;
                    for (int c = 0; c < cntCardPack; c++)
                    {
                        GameObject objCardPack = Instantiate(m_templateGiftCardpack.gameObject) as GameObject;
                        objCardPack.GetComponent<GiftItem>().Setup(gift);
                        objCardPack.transform.SetParent(m_content);
                        objCardPack.transform.localScale = Vector3.one;

                        m_listGiftCardpack.Add(objCardPack.GetComponent<GiftItem>());
                    }

                    break;
                case GiftManager.GiftType.CARDS:
                    break;
            }
        }

        // Stops any leftover scroll motion and places the content at half the larger of the view
        // and content widths. For example, a view 800 wide and content 1200 wide gives an x
        // position of 600.
        m_scrollRect.velocity = Vector3.zero;
        float fViewWidth = ((RectTransform)m_scrollRect.transform).sizeDelta.x;
        float fContentWidth = ((RectTransform)m_content).sizeDelta.x;
        float fWiderWidth = Mathf.Max(fViewWidth, fContentWidth);
        ((RectTransform)m_content).anchoredPosition = Vector2.right * fWiderWidth * .5f;
        // If the bundle added no Active items, for example a bundle of only cards, this removes it
        // at once and moves on.
        CheckForDismissal();

    }

    public void SetActiveGift(GiftItem p_gift)
    {
        m_activeGift = p_gift;
    }

    public void ConfirmClaim()
    {
        // Returns when SetActiveGift has not set a gift, or when the last claim already cleared
        // it.
        if (m_activeGift == null)
        {
            return;
        }

        if (m_activeGift.Type == GiftType.Coin)
        {
            NonMonoManager<PlayerDataMngr>.Instance.AddPlayerCoins(m_activeGift.Value, true);

            SaveMngr.Instance.AddCurrency(Currency.eCOINS);
            SaveMngr.Instance.SavePlayerData();

            string message = "You have received " + m_activeGift.Value + " Coins.";
            BaseCanvas<PromptOverlay>.Instance.Open("Coin Reward", message, CheckForDismissal);
        }
        else if (m_activeGift.Type == GiftType.Buck)
        {
            NonMonoManager<PlayerDataMngr>.Instance.AddPlayerBucks(m_activeGift.Value);
            
            SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
            SaveMngr.Instance.SavePlayerData();

            string message = "You have received " + m_activeGift.Value + " MLBucks.";
            BaseCanvas<PromptOverlay>.Instance.Open("Buck Reward", message, CheckForDismissal);
        }
        else if (m_activeGift.Type == GiftType.Booster)
        {
            BoostInfo boostInfo = boost.Database.Instance().GetBoostInfo(m_activeGift.Value);

            // SubValue is the number of copies added, and it also decides the wording below.
            boost.Database.Instance().AddAnotherCopy(m_activeGift.Value, m_activeGift.SubValue);

            // A count is only written for more than one copy: 3 gives "3 <name> Booster", and 1
            // gives just "<name> Booster".
            string strCopyCount = m_activeGift.SubValue > 1 ? m_activeGift.SubValue + " " : string.Empty;
            string message = "You have received " + strCopyCount + boostInfo.m_strName + " Booster.";
            BaseCanvas<PromptOverlay>.Instance.Open("Booster Reward", message, CheckForDismissal);
        }
        else if (m_activeGift.Type == GiftType.Pack)
        {
            List<int> listCardNum = new List<int>();
            List<int> listCardLevel = new List<int>();

            // The two lists are filled in parallel, one card number and one level per entry.
            // Levelled-up cards are processed before the cards are added to the inventory and
            // shown in the pack-opening overlay.
            card.Database.Instance().PickPackContents(m_activeGift.Value, ref listCardNum, ref listCardLevel);

            card.Database.Instance().ProcessLevelledUpCards(
                listCardNum,
                listCardLevel
            );

            // Add to inventory
            card.Database.Instance().AddContentsToInventory(
                listCardNum,
                listCardLevel
            );
            BaseCanvas<CardPackOpenOverlay>.Instance.SetPackContents(
                listCardNum,
                listCardLevel
            );
            BaseCanvas<CardPackOpenOverlay>.Instance.OpenByIndex(
                m_activeGift.Value,
                CheckForDismissal
            );
            
        }

        // This runs right after the prompt or pack view is opened. Clearing the active gift means
        // a second confirm does nothing until another gift is chosen.
        m_activeGift.OnClaim();
        m_activeGift = null;

    }

    public void CheckForDismissal()
    {
        // The bundle is only done when no fixed or cloned item is still Active; any Active item
        // returns right away.
        if (m_giftCoin.State == GiftItem.GiftState.Active) return;
        if (m_giftBuck.State == GiftItem.GiftState.Active) return;

        foreach (GiftItem gift in m_listGiftBooster)
        {
            if (gift.State == GiftItem.GiftState.Active) return;
        }

        foreach (GiftItem gift in m_listGiftCardpack)
        {
            if (gift.State == GiftItem.GiftState.Active) return;
        }

		Analytics.RecordRewards(Analytics.RewardType.RewardGifts);

        BaseCanvas<TopBarHud>.Instance.UpdateCards();
        // The finished bundle is removed before the count is checked, so the check sees only the
        // remaining bundles.
        GiftManager.Instance.RemovedCurrentBundle();

        if (GiftManager.Instance.Bundles.Count > 0)
        {
            FillContent();
        }
        else
        {
            // The close button is enabled when the last bundle is done, and then the overlay
            // closes.
            m_btnClose.interactable = true;
            Close();
        }
    }

    protected override void CheckDeviceBackButton()
    {
        if (ShouldTriggerBackButton(false))
        {
            Close();
        }
    }
}
