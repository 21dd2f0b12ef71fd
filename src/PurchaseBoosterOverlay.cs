using UnityEngine;
using UnityEngine.UI;
using boost;

// This class has lotsa explanations 'cause there's a lotta things to do and it's kinda confusing.
public class PurchaseBoosterOverlay : BaseAnimatedOverlay<PurchaseBoosterOverlay>
{
    const string CURRENCY_COIN  = "coin";
    const string CURRENCY_BUCK = "buck";

    const int AMOUNT_ONE = 1;
    const int AMOUNT_FIVE = 5;

	public enum BoostBuyAmount
	{
		BoostBuy_One = 0,
		BoostBuy_Five = 1,
	}

	//============================== INSPECTOR VARIABLES ==============================

	[SerializeField] BoostView m_boostView;			// Get the boost view for obvious displaying reasons
	[SerializeField] Text m_txtDescription;			// Description for the boost
	[SerializeField] Button m_btnBuy1;
	[SerializeField] Button m_btnBuy5;
    [SerializeField] Text m_txtPriceBuy1;
    [SerializeField] Text m_txtPriceBuy5;

	//============================== MEMBER VARIABLES ==============================

	bool m_bScrollToBucks;							// This variable is to determine if the user will be sent
													//	to the bucks portion of the shop, or the coins
													//	This is used for casting in our WarningOverlay
	int m_iBoostIdx;								// A local int to save which index the boost is in
	boost.BoostInfo m_boostInfo;					// BoostInfo data

    //============================== UNITY FUNCTIONS ==============================

	void Start()
	{
		
	}
    //============================== INTERFACE METHODS ==============================

	// Opens the overlay which allows the player to purchase the boost
	// Usually called after the boost is clicked from the list in the Boost Shop
	// Assigns the proper variables to the game object of m_boostView
	// After assignment, chains together UpdateUI along with SetPriceText and SetCurrencyIcon
    public void OpenPurchaseByBoostIndex(int p_iBoostIdx)
    {
        Open();

		m_iBoostIdx = p_iBoostIdx;
        m_boostView.m_BoosterIndex = p_iBoostIdx;
        m_boostView.UpdateUI();

		m_boostInfo = m_boostView.m_pBoostInfo;

        SetPriceText();
        SetCurrencyIcon();

		m_txtDescription.text = m_boostInfo.m_strDesc;
    }

	//============================== CLOSE METHODS ==============================

	// Device back button clicked
	protected override void CheckDeviceBackButton()
	{
		if (ShouldTriggerBackButton(false))
			Close();
	}

	//============================== PRIMARY METHODS ==============================

	// Get the text for the prices by getting the Buy1 and Buy5 variables from m_boostInfo
	// then assigning them to the text UI object on the buy buttons
	private void SetPriceText() 
	{
        int iPriceBuyOne = m_boostInfo.m_iBuyOneCost;
        int iPriceBuyFive = m_boostInfo.m_iBuyFiveCost;

        m_txtPriceBuy1.text = iPriceBuyOne.ToString();
        m_txtPriceBuy5.text = iPriceBuyFive.ToString();
	}

	// Set the currency icon that is active in the buy buttons
	private void SetCurrencyIcon()
	{
		// Start out by hiding the coin and bucks icons
		m_btnBuy1.transform.FindChild("label").FindChild("iconCoin").gameObject.SetActive(false);
		m_btnBuy1.transform.FindChild("label").FindChild("iconBuck").gameObject.SetActive(false);
		m_btnBuy5.transform.FindChild("label").FindChild("iconCoin").gameObject.SetActive(false);
		m_btnBuy5.transform.FindChild("label").FindChild("iconBuck").gameObject.SetActive(false);

		// Compares if the currency is using coins
        if (string.Equals(m_boostInfo.m_strCurrency, CURRENCY_COIN))
        {
			m_btnBuy1.transform.FindChild("label").FindChild("iconCoin").gameObject.SetActive(true);
			m_btnBuy5.transform.FindChild("label").FindChild("iconCoin").gameObject.SetActive(true);
        }
		// Compare if the currency is using bucks
        else if (string.Equals(m_boostInfo.m_strCurrency, CURRENCY_BUCK))
        {
            m_btnBuy1.transform.FindChild("label").FindChild("iconBuck").gameObject.SetActive(true);
			m_btnBuy5.transform.FindChild("label").FindChild("iconBuck").gameObject.SetActive(true);
        }
		// If there's no currency data default
        else
        {
            D.assert(m_boostInfo.m_strCurrency != null, "Boost currency string has no value");
        }
	}

	//============================== CONFIRM BUY + BUY METHODS ==============================

	// Button onclicking method for the two buy buttons
	public void OnClickBuy(int p_iAmount)
    {
        ShowConfirmBuy(p_iAmount);
    }
    
	// Shows a confirmation prompt if the user wants to buy
    public void ShowConfirmBuy(int p_iAmount)
    {
        switch(p_iAmount)
        {
            case AMOUNT_ONE:
				// Confirmation prompt string
                string str1 = "Are you sure you want to buy " + m_boostInfo.m_strName + " x1?";

				// Verify if the user has enough coins
                if (string.Equals(m_boostInfo.m_strCurrency, CURRENCY_COIN))	
                {
                    if (NonMonoManager<PlayerDataMngr>.Instance.Coins >= m_boostInfo.m_iBuyOneCost)
                    {
                        BaseCanvas<ConfirmationOverlay>.Instance.Open("Purchase Boost", str1, BuyConfirm1, BuyCancel1, false);
                    }
                    else
                    {
                        ShowWarningOverlay(false);
                    }
                }
				// Verify if the user has enough bucks
                else if (string.Equals(m_boostInfo.m_strCurrency, CURRENCY_BUCK))     
                {
                    if (NonMonoManager<PlayerDataMngr>.Instance.Bucks >= m_boostInfo.m_iBuyOneCost)
                    {
                        BaseCanvas<ConfirmationOverlay>.Instance.Open("Purchase Boost", str1, BuyConfirm1, BuyCancel1, false);
                    }
                    else 
                    {
                        ShowWarningOverlay(true);
                    }
                }

                Analytics.BoostBuyAttempt(m_iBoostIdx, m_boostInfo.m_strName, AMOUNT_ONE);
                break;
            case AMOUNT_FIVE:
                string str5 = "Are you sure you want to buy " + m_boostInfo.m_strName + " x5?";
                if (string.Equals(m_boostInfo.m_strCurrency, CURRENCY_COIN))
                {
                    if (NonMonoManager<PlayerDataMngr>.Instance.Coins >= m_boostInfo.m_iBuyFiveCost)
                    {
                        BaseCanvas<ConfirmationOverlay>.Instance.Open("Purchase Boost", str5, BuyConfirm5, BuyCancel5, false);
                    }
                    else
                    {
                        ShowWarningOverlay(false);
                    }
                }
                else if (string.Equals(m_boostInfo.m_strCurrency, CURRENCY_BUCK))
                {
                    if (NonMonoManager<PlayerDataMngr>.Instance.Bucks >= m_boostInfo.m_iBuyFiveCost)
                    {
                        BaseCanvas<ConfirmationOverlay>.Instance.Open("Purchase Boost", str5, BuyConfirm5, BuyCancel5, false);
                    }
                    else
                    {
                        ShowWarningOverlay(true);
                    }
                }
                Analytics.BoostBuyAttempt(m_iBoostIdx, m_boostInfo.m_strName, AMOUNT_FIVE);
                break;
        }
    }
    
	// Called when user has confirmed to buy one boost
    void BuyConfirm1()
    {
		// Add another copy of boosts
        AddAnotherCopy(AMOUNT_ONE);

		// Deduct coins in the player's wallet
		int iCost = m_boostInfo.m_iBuyOneCost;
        if (string.Equals(m_boostInfo.m_strCurrency, CURRENCY_COIN))	// If currency is coins then deduct coins
        {
            NonMonoManager<PlayerDataMngr>.Instance.DeductPlayerCoins(iCost);	// Deduct coins
            SaveMngr.Instance.AddCurrency(Currency.eCOINS);						// Save deducted coin value (NOTE: Not yet a save)
        }
        else																	// else deduct bucks	
        {
            NonMonoManager<PlayerDataMngr>.Instance.DeductPlayerBucks(iCost);	// Deduct bucks
            SaveMngr.Instance.AddCurrency(Currency.eBUCKS);						// Save deducted buck value
        }

        string tempName = m_boostInfo.m_strName + " x" + AMOUNT_ONE;			// Data for analytics
		Analytics.RecordTransaction(Analytics.TransactionType.PurchaseBoost, tempName);

		ShowBoughtConfirmPanel(AMOUNT_ONE);		// Show the successful purchase
        SaveMngr.Instance.SavePlayerData();		// Save the entire player data last, this save includes the booster inventory
        Analytics.BoostBuyConfirmed(m_iBoostIdx, m_boostInfo.m_strName, AMOUNT_ONE);
    }

	// Buy 5x boosts, same process as buying 1x
    void BuyConfirm5()
    {
		// This would end up buying 5x boosts
        AddAnotherCopy(AMOUNT_FIVE);

		// Same process as buy 1x boost, except we deduct the entire 5x price at once
		int iCost = m_boostInfo.m_iBuyFiveCost;								// Fetch cost of 5 boosts
        if (string.Equals(m_boostInfo.m_strCurrency, CURRENCY_COIN))		// Check for coin currency
        {
            NonMonoManager<PlayerDataMngr>.Instance.DeductPlayerCoins(iCost);	// Deduct coins
            SaveMngr.Instance.AddCurrency(Currency.eCOINS);						// Save coin value
        }
        else																	// else deduct bucks
        {
            NonMonoManager<PlayerDataMngr>.Instance.DeductPlayerBucks(iCost);	// Deduct bucks
            SaveMngr.Instance.AddCurrency(Currency.eBUCKS);						// Save buck value
        }

        string tempName = m_boostInfo.m_strName + " x" + AMOUNT_FIVE;			// Analytics data
		Analytics.RecordTransaction(Analytics.TransactionType.PurchaseBoost, tempName);

		ShowBoughtConfirmPanel(AMOUNT_FIVE);	// Show the successful purchase
        SaveMngr.Instance.SavePlayerData();		// Save the entire player data last, this save includes the booster inventory
        Analytics.BoostBuyConfirmed(m_iBoostIdx, m_boostInfo.m_strName, AMOUNT_FIVE);
    }

	// The user cancelled the action
    void BuyCancel1()
    {
        Analytics.BoostBuyCancelled(m_iBoostIdx, m_boostInfo.m_strName, AMOUNT_ONE);
    }

	// The user cancelled the action
    void BuyCancel5()
    {
        Analytics.BoostBuyCancelled(m_iBoostIdx, m_boostInfo.m_strName, AMOUNT_FIVE);
    }

	// Fired after a successful purchase where the AddAmount function is clicked
	// This is the full process after you have bought a boost and are wanting to use it
	public void AddAnotherCopy(int p_iNumToAdd)
	{
		SfxMngr.PlaySfxUI(SfxUiType.CardsPurchase);																				// Play sfx
		boost.Database.Instance().AddAnotherCopy(m_iBoostIdx, p_iNumToAdd);														// This takes the boost number and the number of boosts added
																																// then assigns it into the boost Database
		// Update the boost counter in the shop
		BoostShopManager.instanceShopManager.GetComponent<BoostShopManager>().BoostInstances[m_iBoostIdx-1].GetComponent<SliderContentBoost>().UpdateCounter();

		Close();
	}

	// A fired callback after a successful purchase of a boost
	void ShowBoughtConfirmPanel(int p_iAmount)
	{
		BaseCanvas<BoughtBoosterOverlay>.Instance.OpenWithBoostIndex(m_iBoostIdx, p_iAmount);
	}

	//============================== SHOP OVERLAY METHODS ==============================

	void ShowWarningOverlay(bool p_bMlBucks) 
    {
        m_bScrollToBucks = p_bMlBucks;
        Utilities.CurrencyConfirmation(m_bScrollToBucks, OpenShop, null);

        BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.NoBack);
    }
    
    public void OpenShop() 
    {
		if (Utilities.OpenShop())
        {
            if (m_bScrollToBucks)
                BaseCanvas<ShopOverlay>.Instance.AutoScroll(true);

            Analytics.StoreIAPOpen(Analytics.IAPShopOpenedFrom.InsufficientCurrencyBuyBooster);
        }
    }
}
