/*
 * Keeps the top bar's buttons and currency counters in step with the current screen and the
 * player's data. Awake sets the HUD sort order, fills the card, coin and bucks labels and
 * subscribes to the PlayerDataMngr and card database change events, which OnDestroy removes again
 * as the same set. ShowFor resets every button to a hidden or locked baseline and then enables the
 * subset each TopBarHudType needs. Currency changes are either written directly or counted up
 * through iTween value tweens, and the button handlers pass back and shop taps to the top overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using card;
using boost;

public class TopBarHud : BaseCanvas<TopBarHud>
{
    [SerializeField]
    private Button m_btnBack;
    [SerializeField]
    private Button m_btnSettings;
    [SerializeField]
    private Button m_btnPause;
    [SerializeField]
    private GiftCheck m_btnGift;
    [SerializeField]
    private Button m_btnCards;
    [SerializeField]
    private Button m_btnCoins;
    [SerializeField]
    private Button m_btnBucks;
    [SerializeField]
    private GameObject[] m_listPlus;
    [SerializeField]
    private Text m_txtCards;
    [SerializeField]
    private Text m_txtCoins;
    [SerializeField]
    private Text m_txtMoney;

	private Animator m_animator;

    /// <summary>
    /// If PlayerDataMngr has no instance, the coin and bucks labels stay unset and none of the
    /// three events is subscribed, so the bar will not follow later changes.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_animator = GetComponent<Animator>();
		m_canvas.sortingOrder = Constants.SORTORDER_HUD;

        UpdateCards();
        UpdateCoins();
        UpdateBucks();

        // Prepares iTween on this object so the ValueTo tweens below can run on it.
        iTween.Init(gameObject);

        if (NonMonoManager<PlayerDataMngr>.Instance == null)
        {
            return;
        }
        
		NonMonoManager<PlayerDataMngr>.Instance.updateCoins += UpdateCoinsDelegate;
        NonMonoManager<PlayerDataMngr>.Instance.updateBucks += UpdateBucksDelegate;
        card.Database.Instance().updateCards += UpdateCards;
    }

    /// <summary>
    /// Mirrors Awake by removing the same three handlers, and runs the base teardown on both paths.
    /// </summary>
    protected override void OnDestroy()
    {
        if (NonMonoManager<PlayerDataMngr>.Instance == null)
        {
            base.OnDestroy();
            return;
        }

        NonMonoManager<PlayerDataMngr>.Instance.updateCoins -= UpdateCoinsDelegate;
        NonMonoManager<PlayerDataMngr>.Instance.updateBucks -= UpdateBucksDelegate;
        card.Database.Instance().updateCards -= UpdateCards;

        base.OnDestroy();
    }

	public void InitialAnimIn()
	{
		m_animator.SetBool("AnimIn", true);
		m_animator.SetBool("AnimSetup", false);
		m_animator.SetBool("Idle", false);
	}	
	
	public void AnimSetup()
	{
		m_animator.SetBool("AnimIn", false);
		m_animator.SetBool("AnimSetup", true);
		m_animator.SetBool("Idle", false);
	}

	/// <summary>
	/// During the cards-and-boosts tutorial, meaning any step strictly between None and End, the
	/// requested layout is replaced by NoBack.
	/// </summary>
	public void ShowFor(TopBarHudType p_type)
    {
        if (MonoManager<CardsBoostsTutorialMngr>.Instance != null 
            && (MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep > CardsBoostsTutorialSteps.None 
                && MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep < CardsBoostsTutorialSteps.End))
        {
            p_type = TopBarHudType.NoBack;
        }

		// reset visuals
		m_btnBack.gameObject.SetActive(false);
		// Every call starts from the same baseline: back, settings and pause hidden, gift hidden,
		// currency buttons locked and plus markers off, so each layout only turns on what it
		// needs.
		m_btnSettings.gameObject.SetActive(false);
		m_btnPause.gameObject.SetActive(false);
        m_btnGift.AllowShow(false);

		m_btnBack.interactable = true;
		m_btnSettings.interactable = true;
		m_btnPause.interactable = true;
		m_btnCards.interactable = false;
		m_btnCoins.interactable = false;
		m_btnBucks.interactable = false;
		foreach (GameObject obj in m_listPlus)
		{
			obj.SetActive(false);
		}

		// change visuals based on screen
		if (p_type == TopBarHudType.Transition || p_type == TopBarHudType.Loading)
		{
		}
		else if (p_type == TopBarHudType.ModeSelect)
		{
			// Transition, Loading, Pause and NoBack keep that baseline unchanged; ModeSelect adds
			// only the back button.
			m_btnBack.gameObject.SetActive(true);
		}
		else if (p_type == TopBarHudType.Shop)
		{
			m_btnBack.gameObject.SetActive(true);
			m_btnCards.interactable = true;
			m_btnCoins.interactable = true;
			m_btnBucks.interactable = true;
			foreach (GameObject obj in m_listPlus)
			{
				obj.SetActive(true);
			}
		}
		else if (p_type == TopBarHudType.Title)
		{
			// The title layout shows settings and gift instead of back, with currency buttons and
			// plus markers active.
			m_btnSettings.gameObject.SetActive(true);
            m_btnGift.AllowShow(true);
			m_btnCards.interactable = true;
			m_btnCoins.interactable = true;
			m_btnBucks.interactable = true;
			foreach (GameObject obj in m_listPlus)
			{
				obj.SetActive(true);
			}
		}
		else if (p_type == TopBarHudType.Home)
		{
			m_btnBack.gameObject.SetActive(true);
			m_btnCards.interactable = true;
			m_btnCoins.interactable = true;
			m_btnBucks.interactable = true;
			foreach (GameObject obj in m_listPlus)
			{
				obj.SetActive(true);
			}
		}
		else if (p_type == TopBarHudType.InGame)
		{
			// In game only pause shows, and the currency buttons stay locked.
			m_btnPause.gameObject.SetActive(true);
			m_btnPause.interactable = true;
		}
		else if (p_type == TopBarHudType.InGameOverlay)
		{
			m_btnBack.gameObject.SetActive(true);
		}
		else if (p_type == TopBarHudType.Pause)
		{
		}
        else if (p_type == TopBarHudType.NoBack)
        {
			m_btnBack.gameObject.SetActive(false);
        }
    }

    public void OnClickBack()
    {
		// Ignored during multi-touch; otherwise the back tap goes to whichever overlay is on top,
		// and nothing happens when there is none.
		if (Utilities.IsMultipleTouch())
		{
			return;
		}

        ICanvasInteractable canvas = MonoManager<OverlayMngr>.Instance.GetTopOverlay();
        if (canvas != null)
        {
            canvas.OnClickBack();
        }
    }

    public void OnClickCards()
    {
		if (Utilities.IsMultipleTouch())
		{
			return;
		}

		// A tap while the card pack shop is already open does nothing.
		if (BaseCanvas<CardPackShopOverlay>.Instance.IsOpen)
		{
			return;
		}

		// if new user, bring to pre-game tutorial
		if (!UserSettingsManager.Instance.IsOnboardingDone)
		{
			// Users who have not finished onboarding are sent into the pre-game tutorial in
			// single-player mode at the NYC stadium instead of the shop. The flag is reset here
			// and set true only when the title is open, which is then animated out the same way
			// OnClickPlay does.
			BaseCanvas<CardsAndBoostsOverlay>.Instance.OpenFromTitleOverlay = false;

			BaseEventListener<MainMenuEventListener>.Instance.OnGoingPreGameTutorial = true;
			if (BaseCanvas<TitleOverlay>.Instance.IsOpen)
			{
				BaseCanvas<CardsAndBoostsOverlay>.Instance.OpenFromTitleOverlay = true;
				BaseCanvas<EventChallengeCanvas>.Instance.ShowViewEventButton(false);
				BaseCanvas<TitleOverlay>.Instance.AnimOut();
				BaseCanvas<MainMenuBGCanvas>.Instance.MoveUp();
			}
			BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Transition);
			Profile.SetGameMode(GameMode.SinglePlayer);
			BaseEventListener<MainMenuEventListener>.Instance.SetStadium((int)Stadiums.NYC);
		}
		else
		{
	        // The top overlay is told about the shop tap before the card pack shop opens over it.
	        ICanvasInteractable canvas = MonoManager<OverlayMngr>.Instance.GetTopOverlay();
	        if (canvas != null)
	        {
	            canvas.OnClickShop();
	        }
	        
			BaseCanvas<CardPackShopOverlay>.Instance.Open();
            Analytics.StorePackOpen(Analytics.CardPackShopOpenedFrom.TopBar);
		}
    }

    public void OnClickCoins()
    {
        OpenShop(false);
    }

    public void OnClickBucks()
    {
        OpenShop(true);
    }

    /// <summary>
    /// If the shop is already open it only scrolls to the bucks or coins section; otherwise it
    /// notifies the top overlay, and it scrolls and logs the visit only when Utilities.OpenShop
    /// returns true.
    /// </summary>
    void OpenShop(bool p_bBucks)
    {
		if (Utilities.IsMultipleTouch())
		{
			return;
		}

        if (BaseCanvas<ShopOverlay>.Instance.IsOpen)
        {
            BaseCanvas<ShopOverlay>.Instance.AutoScroll(p_bBucks);
        }
        else 
        {
            ICanvasInteractable canvas = MonoManager<OverlayMngr>.Instance.GetTopOverlay();
            if (canvas != null)
            {
                canvas.OnClickShop();
            }

            if (Utilities.OpenShop())
            {
                BaseCanvas<ShopOverlay>.Instance.AutoScroll(p_bBucks);
                Analytics.StoreIAPOpen(Analytics.IAPShopOpenedFrom.TopBar);
            }
		}
    }
    
    public void OnClickSettings()
    {
		if (Utilities.IsMultipleTouch())
		{
			return;
		}

        BaseCanvas<SettingsOverlay>.Instance.Open();
    }

    public void OnClickPause()
    {
        if (Utilities.IsMultipleTouch())
        {
            return;
        }

        // Pausing needs an in-game listener and is blocked while the achievements overlay is open.
        if (BaseEventListener<InGameEventListener>.Instance != null
			&& !BaseCanvas<AchievementsOverlay>.Instance.IsOpen)
        {
            BaseEventListener<InGameEventListener>.Instance.PauseGame();
        }
    }

    public void UpdateCards()
    {
        if (card.Database.Instance() == null)
        {
            return;
        }

        int numOwned = card.Database.Instance().GetNumCardsOwned();
        // The total is the numeric value of RT_TTL_MAX_ID, so 42 owned cards show as 42 / N, where
        // N is that value.
        int numTotal = (int)card.IDRange.RT_TTL_MAX_ID;
        m_txtCards.text = numOwned + " / " + numTotal;
    }

    public void UpdateCoins()
    {
        if (NonMonoManager<PlayerDataMngr>.Instance == null)
        {
            return;
        }

        int coins = NonMonoManager<PlayerDataMngr>.Instance.Coins;
        // The "n0" format adds group separators and no decimals, e.g. 12345 shows as 12,345 under
        // an English culture.
        m_txtCoins.text = coins.ToString("n0");
    }

    public void UpdateBucks()
    {
        if (NonMonoManager<PlayerDataMngr>.Instance == null)
        {
            return;
        }

		int bucks = NonMonoManager<PlayerDataMngr>.Instance.Bucks;
        m_txtMoney.text = bucks.ToString("n0");
    }

	//API Delegate
    private void UpdateCoinsDelegate(int p_oldScore, int p_newScore, bool p_bAnimate)
    {
        // Animates only when asked and when this object is itself active (activeSelf, not the
        // hierarchy); otherwise the label is set from the current PlayerDataMngr value rather than
        // from p_newScore.
        if (p_bAnimate && gameObject.activeSelf)
        {
            ValueTo(true, p_oldScore, p_newScore);
        }
        else
        {
            UpdateCoins();
        }
    }

    //API Delegate
    private void UpdateBucksDelegate(int p_oldScore, int p_newScore, bool p_bAnimate)
    {
        if (p_bAnimate && gameObject.activeSelf)
        {
            ValueTo(false, p_oldScore, p_newScore);
        }
        else
        {
            UpdateBucks();
        }
    }

    /// <summary>
    /// Stops any running tween of the same name first, so a second change restarts the count from
    /// its own p_start instead of overlapping the first. iTween calls the named update method as
    /// the value moves, and ignoretimescale is on whenever timeScale is below 1, so the count still
    /// runs while the game is paused at 0.
    /// </summary>
    void ValueTo(bool p_bCoin, float p_start, float p_end, float p_duration = 1)
    {
        string name = p_bCoin ? "tweenCoin" : "tweenBuck";
        iTween.StopByName(gameObject, name);

        iTween.ValueTo(gameObject,
            iTween.Hash(
                "name", name, 
                "from", p_start, 
                "to", p_end, 
                "time", p_duration,
                "onupdatetarget", gameObject,
                "onupdate", p_bCoin ? "TweenCoinValueTo" : "TweenBuckValueTo",
				"ignoretimescale", Time.timeScale < 1
            ));
    }

    void TweenCoinValueTo(float p_value)
    {
        // Rounds up, so a tween from 100 to 150 shows 101 at 100.3 and lands exactly on 150.
        m_txtCoins.text = Mathf.CeilToInt(p_value).ToString("n0");
    }
    
    void TweenBuckValueTo(float p_value)
    {
        m_txtMoney.text = Mathf.CeilToInt(p_value).ToString("n0");
    }

	public bool IsBackButtonEnabled()
	{
		// IsActive reflects whether the button is active and enabled, not whether it is
		// interactable.
		return m_btnBack.IsActive();
	}
	
	public bool IsPauseButtonEnabled()
	{
		return m_btnPause.IsActive();
	}

}
