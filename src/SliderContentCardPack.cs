/*
 * Runs one card pack entry in the shop. Start loads the pack data by index, passes the index to
 * the child CardPack, shows the price and currency icon, and wires the buy button. A regular pack
 * checks the balance in its currency and then shows either a purchase confirmation or a currency
 * prompt that can open the shop. Confirming deducts the price, records the currency, picks the
 * pack contents, and opens a success prompt that leads to the card list. During onboarding, a
 * rewarded pack goes straight to BuyConfirm without the balance check or the confirmation dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class SliderContentCardPack : MonoBehaviour
{
    [ SerializeField ] private int m_CardPackIndex;
    [ SerializeField ] private CardPack m_cardPack;
    [ SerializeField ] private Button m_btnBuy;

    [ SerializeField ] private Transform m_tIconCoin;
    [ SerializeField ] private Transform m_tIconBucks;
    [ SerializeField ] private Text m_textPrice;
    [ SerializeField ] private bool m_bIsRewarded;

    private card.Pack m_packData;

    /// <summary>
    /// Set just before the currency prompt opens and read later by OpenShop to decide whether to
    /// scroll to the bucks section.
    /// </summary>
    private bool m_bScrollToBucks;

    /// <summary>
    /// Only these two exact currency names show an icon or lead to any purchase step; other names
    /// match neither check.
    /// </summary>
    private string strCoinCurrency = "Coins";
    private string strBucksCurrency = "MLBucks";

    #region Properties

    public int CardPackIndex
    {
        get
        {
            return m_CardPackIndex;
        }

        set
        {
            m_CardPackIndex = value;
        }
    }

    public bool IsRewarded
    {
        get
        {
            return m_bIsRewarded;
        }

        set
        {
            m_bIsRewarded = value;
        }
    }

    #endregion

    #region MonoBehaviour Functions

    private void Start()
    {
        // m_packData must be loaded here before SetLayoutContents and the button listeners read
        // it.
        m_packData = card.Database.Instance().GetPackInfo( m_CardPackIndex );
        m_cardPack.m_CardPackIndex = m_CardPackIndex;

        m_cardPack.SetLayoutContents();
        SetLayoutContents();
        AddBuyButtonFunc();
    }

    #endregion
    
    public void SetLayoutContents()
    {
        // Icons are only turned on here, never off, so each should start inactive in the scene.
        if( string.Equals( m_packData.m_currency_name, strCoinCurrency ) )
        {
            m_tIconCoin.gameObject.SetActive( true );
        }

        if( string.Equals( m_packData.m_currency_name, strBucksCurrency ) )
        {
            m_tIconBucks.gameObject.SetActive( true );
        }

        m_textPrice.text = m_packData.m_price.ToString();
    }

    #region Button Rewarded Function

    private void AddBuyButtonFunc()
    {
        // Onboarding reward pack
        if (m_bIsRewarded && !UserSettingsManager.Instance.IsOnboardingDone)
        {
            // Just give a starter pack
            m_btnBuy.onClick.AddListener(() =>
            {
                Analytics.StorePackBuyAttempt(m_packData.m_strName); 
                BuyConfirm();
                BaseCanvas<CardPackShopOverlay>.Instance.GetComponent<CardsBoostsTutorialHelper>().DeactivatePulsingArrowPanel( MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep );
            });
        } 
        // Regular pack
        else if (!m_bIsRewarded)
        {
            m_btnBuy.onClick.AddListener(() =>
            {
                // The two currency checks are independent. A pack whose currency matches neither
                // still logs the purchase attempt below.
                if (String.Compare(m_packData.m_currency_name, strCoinCurrency) == 0)
                {
                    if (NonMonoManager<PlayerDataMngr>.Instance.Coins >= m_packData.m_price)
                        ShowBuyConfirmPanel();
                    else
                    {
                        m_bScrollToBucks = false;
                        Utilities.CurrencyConfirmation(m_bScrollToBucks, OpenShop, null);
                    }
                }

                if (String.Compare(m_packData.m_currency_name, strBucksCurrency) == 0)
                {
                    if (NonMonoManager<PlayerDataMngr>.Instance.Bucks >= m_packData.m_price)
                        ShowBuyConfirmPanel();
                    else
                    {
                        m_bScrollToBucks = true;
                        Utilities.CurrencyConfirmation(m_bScrollToBucks, OpenShop, null);
                    }
                }
                Analytics.StorePackBuyAttempt(m_packData.m_strName);
            });
        }
    }

    private void ShowBuyConfirmPanel()
    {
        string strCurrency = string.Empty;

        if (string.Equals(m_packData.m_currency_name, strCoinCurrency))
        {
            strCurrency = " Coins?";
        }

        if (string.Equals(m_packData.m_currency_name, strBucksCurrency))
        {
            strCurrency = " MLBucks?";
        }

        string strMsg = string.Empty;
        // Picks "an" or "a" from the pack name's first letter, for example "an Elite Pack" versus
        // "a Rookie Pack".
        if (Utilities.WordStartsWithVowelChar(m_packData.m_strName))
        {
            strMsg = "Are you sure you want to buy an " + m_packData.m_strName + " for " + m_packData.m_price + strCurrency;
        }
        else
        {
            strMsg = "Are you sure you want to buy a " + m_packData.m_strName + " for " + m_packData.m_price + strCurrency;
        }

        BaseCanvas<ConfirmationOverlay>.Instance.Open("Purchase Pack", strMsg,
            BuyConfirm, BuyCancel, false);
    }

    /// <summary>
    /// The balance is not checked again here. The onboarding path calls this directly, so the pack
    /// price is deducted for that path too.
    /// </summary>
    private void BuyConfirm()
    {
        BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Stack);

        if (String.Compare(m_packData.m_currency_name, strCoinCurrency) == 0)
        {
            NonMonoManager<PlayerDataMngr>.Instance.DeductPlayerCoins(m_packData.m_price);
            SaveMngr.Instance.AddCurrency(Currency.eCOINS);
            ShowConfirmationPanel();
        }

        if (String.Compare(m_packData.m_currency_name, strBucksCurrency) == 0)
        {
            NonMonoManager<PlayerDataMngr>.Instance.DeductPlayerBucks(m_packData.m_price);
            SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
            ShowConfirmationPanel();
        }
    }

    private void BuyCancel()
    {
        BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Stack);
        Analytics.StorePackBuyCancelled(m_packData.m_strName);
    }

    public void ShowConfirmationPanel()
    {
        // Contents are picked and handed to CardPackOpenOverlay before the prompt, so ShowCardList
        // can display them when the prompt is dismissed.
        PickPackContents();
        BaseCanvas<PromptOverlay>.Instance.Open("Confirmation", "Successfully bought " + m_packData.m_strName + "!",
            ShowCardList);
        BaseCanvas<CardCollectionOverlay>.Instance.UpdateCardListContents();
        UpdateInventoryAndTopBar();
        Analytics.StorePackBuyConfirmed(m_packData.m_strName);
    }

    public void PickPackContents()
    {
        List<int> iGoldCards = new List<int>();
        List<int> iCards = new List<int>();

        // Onboarding gives the fixed free card list with no gold cards and skips pack rolling and
        // level-up processing.
        if (!UserSettingsManager.Instance.IsOnboardingDone)
        {
            for (int i = 0; i < Constants.ONBOARDING_FREE_CARDS.Length; i++)
            {
                iCards.Add(Constants.ONBOARDING_FREE_CARDS[i]);
            }

            card.Database.Instance().AddContentsToInventory(iCards, iGoldCards);
            BaseCanvas<CardPackOpenOverlay>.Instance.SetPackContents(iCards, iGoldCards);
        }
        else
        {
            // Populate the packs contents
            card.Database.Instance().PickPackContents( m_CardPackIndex, ref iCards, ref iGoldCards);

            // Level-up processing runs on the rolled cards before they are added to the inventory.
            card.Database.Instance().ProcessLevelledUpCards(iCards, iGoldCards);
            card.Database.Instance().AddContentsToInventory(iCards, iGoldCards);

            BaseCanvas<CardPackOpenOverlay>.Instance.SetPackContents(iCards, iGoldCards);
        }
    }

    public void ShowCardList()
    {
        BaseCanvas<CardPackOpenOverlay>.Instance.OpenByIndex(m_CardPackIndex, null);
        Analytics.RecordTransaction(Analytics.TransactionType.PurchaseCardPack, m_packData.m_strName);
    }

    private void OpenShop()
    {
        // Scrolling and analytics happen only when Utilities.OpenShop reports the shop was opened.
        if (Utilities.OpenShop())
        {
            if (m_bScrollToBucks)
            {
                BaseCanvas<ShopOverlay>.Instance.AutoScroll(true);
            }
            Analytics.StoreIAPOpen(Analytics.IAPShopOpenedFrom.InsufficientCurrencyBuyPack);
        }

    }

    public void UpdateInventoryAndTopBar()
    {
        SaveMngr.Instance.SavePlayerData();
    }
    #endregion
}
