/*
 * Drives the pre-game screen where the player equips cards in three slots and one boost, sees the
 * resulting bonus bars, buys extra card slots and moves on to play. OnEnable rebuilds the card and
 * boost views from saved equip data and refreshes the bars from BonusManager. Start sets the slot
 * locks, and they are set again after each purchase. While onboarding is unfinished, most handlers
 * act only when the click matches the tutorial's current arrow step, which they then advance.
 * OnClickNext branches on m_eOpenFrom, so callers should open through Open(OpenFrom, bool) to
 * choose where play continues.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using challenge;
using card;
using boost;

public class CardsAndBoostsOverlay : BaseAnimatedOverlay<CardsAndBoostsOverlay> 
{
	/// <summary>
	/// Static, so the slot chosen in CallbackAddCard stays readable after this overlay closes and
	/// the card collection opens.
	/// </summary>
	public static int CardSlotIndex;
	public System.Action ActionAddBooster;
	public System.Action ActionAddCard;

	// Variables
	[SerializeField] private Text m_textPowerValue;
	[SerializeField] private Text m_textAccuracyValue;
	[SerializeField] private Text m_textScoreValue;
	[SerializeField] private Text m_textCoinValue;

	// Progress Bars
	[SerializeField] private Image m_imgBarPower;
	[SerializeField] private Image m_imgBarAccuracy;
	[SerializeField] private Image m_imgBarScore;
	[SerializeField] private Image m_imgBarCoin;

	// Boosters
	[SerializeField] private Transform m_tUnequipBooster;
	[SerializeField] private Transform m_tBoosterSlot;

	// Cards
	[SerializeField] private Transform m_tCardSlot1;
	[SerializeField] private Transform m_tCardSlot2;
	[SerializeField] private Transform m_tCardSlot3;
	[SerializeField] private Button m_btnAddCard1;
	[SerializeField] private Button m_btnAddCard2;
	[SerializeField] private Button m_btnAddCard3;
	[SerializeField] private Transform m_btnAddBooster;
	[SerializeField] private List<CardView> m_lCardView = new List<CardView>();

	public bool OpenFromTitleOverlay { get; set; }

	private string MSG_UNLOCKSLOT = "Purchase card slot for 50 MLBucks?";
	private int m_iUnlockedSlot;
	/// <summary>
	/// Counts Play attempts made without internet during the tutorial; it is reset in Open and
	/// after the third failure sends the player to the main menu.
	/// </summary>
	private int m_iMPNoConnectionCtr = 0;

	public enum OpenFrom
	{
		Default,
		Game_Restart,
		Game_EndSuccess,
		Game_EndRetry,
	}
	/// <summary>
	/// Chooses which branch OnClickNext takes; only Open(OpenFrom, bool) sets it, so the
	/// parameterless Open keeps the previous value.
	/// </summary>
	public OpenFrom m_eOpenFrom;
	/// <summary>
	/// When true and in game, TopOverlayRefresh shows the top bar without its back button.
	/// </summary>
	bool m_bOverrideBackButtonHide = false;

	protected override void Awake()
	{
		base.Awake();
		OpenFromTitleOverlay = false;
		SetUpUI();
	}
	
	public override void Open()
	{
		m_iMPNoConnectionCtr = 0;
		// The opening animation is skipped only when the pre-game tutorial page is 0 or below and
		// onboarding is unfinished; the top bar then switches to its transition look.
		bool bSkipOpeningAnimation = (Profile.GetPreGameTutCurrPage() <= 0) && !UserSettingsManager.Instance.IsOnboardingDone;
		// The 1.1 s delay applies only when that first-tutorial case comes from the title overlay;
		// otherwise DelayedOpen is invoked with zero delay.
		float fDelay = (OpenFromTitleOverlay && bSkipOpeningAnimation)? 1.1f : 0.0f;
		if(bSkipOpeningAnimation)
		{
			BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Transition);
		}
		Invoke("DelayedOpen", fDelay);
	}

	public void Open(OpenFrom p_eOpenFrom, bool p_bOverrideBackButtonHide = false)
	{
		// Calls the base open directly, so this overload skips DelayedOpen and its tutorial steps
		// and does not reset m_iMPNoConnectionCtr.
		base.Open();
		m_eOpenFrom = p_eOpenFrom;
		m_bOverrideBackButtonHide = p_bOverrideBackButtonHide;
	}

	private void InvokedGiveRewards() 
	{
		MonoManager<CardsBoostsTutorialMngr>.Instance.GiveRewards();
	}
	
	private void DelayedOpen()
	{
		base.Open();
		// After onboarding the tutorial hooks below are skipped; before it, the coin reward step
		// takes precedence over the stats-arrow step.
		if(UserSettingsManager.Instance.IsOnboardingDone) { return; }

		if(Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.PopupAwardThousandCoins))
		{
			// Rewards are handed out 0.3 s after the overlay opens.
			Invoke("InvokedGiveRewards", 0.3f);
		}
		else if(Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.ArrowPopupStats))
		{
			MonoManager<CardsBoostsTutorialMngr>.Instance.ActivatePulsingArrowPanel();
			MonoManager<CardsBoostsTutorialMngr>.Instance.DeactivatePulsingArrow();
			MonoManager<CardsBoostsTutorialMngr>.Instance.OnTutorialArrowPopupStats();
		}
	}

	public override void OnClickBack()
	{
		// The back action is blocked entirely until onboarding is done.
		if(!UserSettingsManager.Instance.IsOnboardingDone) { return; }
		base.OnClickBack();

		// Go back to what is appropriate!
		if(BaseEventListener<InGameEventListener>.Instance != null)
		{
			// A live InGameEventListener means the overlay was opened during a match; there only
			// Game_Restart hands back to the achievements overlay.
			if(m_eOpenFrom == OpenFrom.Game_Restart)
				BaseCanvas<AchievementsOverlay>.Instance.Open();
		}
		else if(OpenFromTitleOverlay)
		{
			BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Transition);
			BaseCanvas<TitleOverlay>.Instance.Open();
			BaseCanvas<TitleOverlay>.Instance.AnimIn();
			BaseCanvas<MainMenuBGCanvas>.Instance.MoveDown();
			// The view-event button is shown only when the current event has a unique id above
			// zero.
			BaseCanvas<EventChallengeCanvas>.Instance.ShowViewEventButton(BaseCanvas<EventChallengeOverlay>.Instance.EventData.iUniqueID > 0);
		}
		else
		{
			// Outside a match and not from the title, back returns to the screen for the current
			// game mode; any other mode opens nothing.
			switch(Profile.GetGameMode())
			{
			case GameMode.SinglePlayer: 
				BaseCanvas<StadiumSelectOverlay>.Instance.Open();
				BaseCanvas<StadiumSelectOverlay>.Instance.AnimIn(0f);
				break;
			case GameMode.MPChallenger: 
				BaseCanvas<MultiplayerOverlay>.Instance.Open(); break;
			case GameMode.MPFriends: 
				BaseCanvas<FBFriendsOverlay>.Instance.Open();
				break;
			case GameMode.MPRandom: 
				BaseCanvas<RandomMatchOverlay>.Instance.Open();
				break;
			}
		}
	}

	public override void TopOverlayRefresh()
	{
		base.TopOverlayRefresh();
		// Runs after the base refresh so it replaces the top bar chosen there, hiding the back
		// button while in game.
		if(Utilities.IsInGame() && m_bOverrideBackButtonHide)
		{
			BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.NoBack);	
		}
	}

	public void OnClickNext()
	{
		switch(m_eOpenFrom)
		{
		case OpenFrom.Game_EndSuccess:
			// Both next-stage and end-of-game results advance the stage; any other end result
			// loads the next game.
			if(GameMngr.Instance.endGame == EndGameType.EGT_NEXT_STAGE || GameMngr.Instance.endGame == EndGameType.EGT_END_GAME)
				GameMngr.Instance.NextStage();
			else
				BaseEventListener<InGameEventListener>.Instance.LoadNextGame();

			BaseCanvas<EndGameRewardOverlay>.Instance.Close();

			MonoManager<AdsMngr>.Instance.CheckForInterstitial();

			BonusManager.Instance.ApplyUpdatedBonusesToGame();
			this.Close();
			break;
		case OpenFrom.Game_EndRetry:
			int iStadiumIndex 	= GameMngr.Instance.CurrentStage;
			int iGameIndex 		= GameMngr.Instance.CurrentGamePerStage;
			int iPitchNumber 	= GameMngr.Instance.CurrentPitch;
			// The goal is the three-star score, looked up with the stage index plus one while
			// analytics gets the raw index; the pitch count sent includes bought pitches.
			int iScoreGoal 		= StadiumDataMngr.Instance.GetScoreData(iStadiumIndex + 1, iGameIndex, StarType.eTHREE);
			Analytics.GameRestarted(iStadiumIndex, iGameIndex, iPitchNumber + NonMonoManager<GameMngr>.Instance.BoughtPitches, iScoreGoal);
			
			MonoManager<AdsMngr>.Instance.CheckForInterstitial();
			
			ScoreMngr.Instance.ClearScore();
			ScoreMngr.Instance.ResetForHit();
			ScoreMngr.Instance.ResetTotalScore();
			BaseEventListener<InGameEventListener>.Instance.RestartGame();
			BaseCanvas<EndGameRewardOverlay>.Instance.Close();

			BonusManager.Instance.ApplyUpdatedBonusesToGame();
			this.Close();
			break;
		case OpenFrom.Game_Restart:
			// Same restart path as Game_EndRetry but without closing the reward overlay or
			// checking for an interstitial, and it refreshes the equipped-card canvas.
			int iStageIndex 	= GameMngr.Instance.CurrentStage;
			int iGameCt			= GameMngr.Instance.CurrentGamePerStage;
			int iPitch			= GameMngr.Instance.CurrentPitch;
			int iScore 			= StadiumDataMngr.Instance.GetScoreData(iStageIndex + 1, iGameCt, StarType.eTHREE);
			Analytics.GameRestarted(iStageIndex, iGameCt, iPitch + NonMonoManager<GameMngr>.Instance.BoughtPitches, iScore);
			ScoreMngr.Instance.ClearScore();
			ScoreMngr.Instance.ResetForHit();
			ScoreMngr.Instance.ResetTotalScore();
			BaseEventListener<InGameEventListener>.Instance.RestartGame();
			BaseCanvas<EquippedCardCanvas>.Instance.UpdateDisplays();
			BonusManager.Instance.ApplyUpdatedBonusesToGame();
			this.Close();
			break;

			case OpenFrom.Default:
				// During onboarding, Play works only at the ArrowPlay tutorial step.
				if(!UserSettingsManager.Instance.IsOnboardingDone && !Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.ArrowPlay)) { return; }

				// Multiplayer modes need a connection before play; single player skips this check.
				if(Profile.GetGameMode()!=GameMode.SinglePlayer && !Utilities.CheckForInternet())
				{
					// Before the tutorial reaches EXIT_GAME, each offline attempt hides the arrow
					// and is counted; on the third, the tutorial advances one step and the prompt
					// returns the player to the main menu through BackToHome.
					if(MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep < CardsBoostsTutorialSteps.EXIT_GAME)
					{
						MonoManager<CardsBoostsTutorialMngr>.Instance.DeactivatePulsingArrow();
						++ m_iMPNoConnectionCtr;
						if(m_iMPNoConnectionCtr == 3)
						{
							CardsBoostsTutorialSteps step = MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep;
							GetComponent<CardsBoostsTutorialHelper>().DeactivatePulsingArrowPanel(step);
							MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep += 1;
							BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Internet Connection could not be established. Current progress cannot be saved. You will now be returned to the Main Menu.", BackToHome);
							m_iMPNoConnectionCtr = 0;
							return;
						}
					}
					// Any other offline attempt shows a retry prompt whose callback restores the
					// tutorial arrow.
					BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.", NetworkErrorCallback);
					return;
				}

				// Finishing the ArrowPlay step completes onboarding and saves that to user
				// settings before play starts.
				if(Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.ArrowPlay))
				{
					CardsBoostsTutorialSteps step = MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep;
					GetComponent<CardsBoostsTutorialHelper>().DeactivatePulsingArrowPanel		(step);
					MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep += 1;
					UserSettingsManager.Instance.IsOnboardingDone = true;
					SaveMngr.Instance.SaveUserSettings();
					BaseEventListener<MainMenuEventListener>.Instance.OnGoingPreGameTutorial = false;
				}
				// PlayBall is called only when a main menu listener exists.
				if(BaseEventListener<MainMenuEventListener>.Instance != null)
				{
					BaseEventListener<MainMenuEventListener>.Instance.PlayBall();
				}
				break;
		}
	}

	/// <summary>
	/// Same return path as the title branch of OnClickBack, but it closes this overlay itself
	/// first.
	/// </summary>
	private void BackToHome()
	{
		Close();
		BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Transition);
		BaseCanvas<TitleOverlay>.Instance.Open();
		BaseCanvas<TitleOverlay>.Instance.AnimIn();
		BaseCanvas<MainMenuBGCanvas>.Instance.MoveDown();
		BaseCanvas<EventChallengeCanvas>.Instance.ShowViewEventButton(BaseCanvas<EventChallengeOverlay>.Instance.EventData.iUniqueID > 0);
	}

	private void NetworkErrorCallback()
	{
		if(MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep < CardsBoostsTutorialSteps.EXIT_GAME)
		{
			MonoManager<CardsBoostsTutorialMngr>.Instance.ActivatePulsingArrow();
			// The back-less top bar is applied through a 0.01 s Invoke rather than at once.
			Invoke("NoBackTopBarHudCallback", 0.01f);
		}
	}

	private void NoBackTopBarHudCallback()
	{
		BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.NoBack);
	}

	public void CallbackAddBooster()
	{
		// At the add-boost tutorial step the click advances the tutorial; otherwise clicks are
		// ignored until onboarding is done.
		if(Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.ArrowAddBoost))
		{
			CardsBoostsTutorialSteps step = MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep;
			GetComponent<CardsBoostsTutorialHelper>().DeactivatePulsingArrowPanel(step);
			MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep += 1;
		}
		else if(!UserSettingsManager.Instance.IsOnboardingDone)
		{
			return;
		}
		
		Close();
		BaseCanvas<SelectBoostsOverlay>.Instance.Open();
	}

	public void CallbackAddCard(int p_id)
	{
		if(Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.ArrowEquipCard))
		{
			CardsBoostsTutorialSteps step = MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep;
			GetComponent<CardsBoostsTutorialHelper>().DeactivatePulsingArrowPanel(step);
			MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep += 1;
		}
		else if(!UserSettingsManager.Instance.IsOnboardingDone)
		{
			return;
		}
		
		Close();
		BaseCanvas<CardCollectionOverlay>.Instance.Open();
		// Set after opening the card collection overlay; p_id is the slot the chosen card goes
		// into.
		CardSlotIndex = p_id;
	}

	public void OnClickShop()
	{
		// The shop opens even during onboarding; only at the pack-shop step does the click also
		// advance the tutorial.
		if(Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.ArrowPackShop))
		{
			CardsBoostsTutorialSteps step = MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep;
			GetComponent<CardsBoostsTutorialHelper>().DeactivatePulsingArrowPanel(step);
			MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep += 1;
		}
		
		BaseCanvas<CardPackShopOverlay>.Instance.Open();
		Analytics.StorePackOpen(Analytics.CardPackShopOpenedFrom.CardsAndBoost);
	}

	private void Start()
	{
		// Caches the saved slot count, which the unlock prompt and purchase use as their price
		// index.
		m_iUnlockedSlot = SaveMngr.Instance.GetCardSlots();
		UpdateLockController();
	}
	
	private void UpdateLockController()
	{
		int iSlots = SaveMngr.Instance.GetCardSlots();

		// Slot 1 is always unlocked. With 3 or more saved slots all three are open; with 2, slot 3
		// is locked but can be bought; with 1 or fewer, slot 2 can be bought and slot 3 stays
		// locked and unclickable.
		if(iSlots >= 3)
		{
			// Index -1 leaves slot 1's price label untouched; indices 0 and 1 pick the prices
			// shown on slots 2 and 3.
			SetLocksActive(-1, m_tCardSlot1, m_btnAddCard1, true);
			SetLocksActive(0, m_tCardSlot2, m_btnAddCard2, true);
			SetLocksActive(1, m_tCardSlot3, m_btnAddCard3, true);
		}
		else if(iSlots == 2)
		{
			SetLocksActive(-1, m_tCardSlot1, m_btnAddCard1, true);
			SetLocksActive(0, m_tCardSlot2, m_btnAddCard2, true);
			SetLocksActive(1, m_tCardSlot3, m_btnAddCard3, false, true);
		}
		else
		{
			SetLocksActive(-1, m_tCardSlot1, m_btnAddCard1, true);
			SetLocksActive(0, m_tCardSlot2, m_btnAddCard2, false, true);
			SetLocksActive(1, m_tCardSlot3, m_btnAddCard3, false);
		}
	}
	
	private void SetLocksActive(int p_index, Transform p_tSlot, Button p_btn, bool p_bUnlocked, bool p_bEnableUnlocking = false)
	{
		// The add-card button is shown only on unlocked slots.
		p_btn.interactable = p_bUnlocked;
		p_btn.gameObject.SetActive(p_bUnlocked);
		
		Button btnLock = p_tSlot.FindChild("box_locked").GetComponent<Button>();
		btnLock.gameObject.SetActive(!p_bUnlocked);
		// Listeners are cleared before one is added again, so repeated refreshes do not stack
		// duplicate unlock prompts.
		btnLock.onClick.RemoveAllListeners();
		if(!p_bUnlocked)
		{
			btnLock.onClick.AddListener(()=>{ShowConfirmUnlockSlotOverlay();});
		}
		// A locked slot responds to clicks only when it is the next one to buy.
		btnLock.interactable = !p_bUnlocked && p_bEnableUnlocking;

		Transform tBtnUnlock = p_tSlot.FindChild("box_locked/icon_lock/btnUnlock");
		if(tBtnUnlock != null)
		{
			tBtnUnlock.gameObject.SetActive(!p_bUnlocked && p_bEnableUnlocking);
			// The range check skips slot 1's -1 index and any index past the end of the price
			// table.
			if(p_index >= 0 && p_index < Constants.UNLOCK_PRICE.Length)
			{
				tBtnUnlock.FindChild("price").GetComponent<Text>().text = Constants.UNLOCK_PRICE[p_index].ToString();
			}
		}
	}

	private void HideLockIcon(Transform p_tSlot)
	{
		Transform tLock = p_tSlot.FindChild("box_locked/icon_lock");
		if(tLock != null)
		{
			tLock.gameObject.SetActive(false);
		}
	}

	private void ShowConfirmUnlockSlotOverlay()
	{
		if(!UserSettingsManager.Instance.IsOnboardingDone) { return; }
		// The price index is the cached slot count minus one; for example, with 1 owned slot the
		// prompt shows UNLOCK_PRICE[0], the same price SetLocksActive put on slot 2.
		BaseCanvas<ConfirmationOverlay>.Instance.Open("Unlock Slot", "Purchase card slot for " + Constants.UNLOCK_PRICE[m_iUnlockedSlot-1] + " MLBucks?", UnlockSlot, null, false);
		BaseCanvas<ConfirmationOverlay>.Instance.SetWillAnimateAtClose(false);
	}

	private void UnlockSlot()
	{	
		// Buys only if the player's bucks cover the price; otherwise the insufficient-currency
		// prompt offers the shop.
		if(PlayerDataMngr.Instance.Bucks >= Constants.UNLOCK_PRICE[m_iUnlockedSlot-1])
		{
			PlayerDataMngr.Instance.DeductPlayerBucks(Constants.UNLOCK_PRICE[m_iUnlockedSlot-1]);
			
			SaveMngr.Instance.AddCurrency(Currency.eBUCKS);
			// The count is reread from the save before incrementing, so a saved value of 2 becomes
			// 3 and is logged as "Slot 3".
			m_iUnlockedSlot = SaveMngr.Instance.GetCardSlots();
			m_iUnlockedSlot	= m_iUnlockedSlot + 1;
			SaveMngr.Instance.SetCardSlots(m_iUnlockedSlot);
			SaveMngr.Instance.SavePlayerData();
			ShowBoughtSuccessConfirmation();
			Analytics.RecordTransaction(Analytics.TransactionType.PurchaseCardSlot, "Slot " + m_iUnlockedSlot);
		}
		else
		{
			ShowWarning();
		}
	}
	
	private void ShowBoughtSuccessConfirmation()
	{
		Transform tMetSlot = m_tCardSlot2;
		// Hides the lock icon on the slot just bought: slot 2 when the count is now 2, slot 3 when
		// it is higher.
		if (m_iUnlockedSlot > 2)
			tMetSlot = m_tCardSlot3;
		
		HideLockIcon(tMetSlot);

		// Marks the overlay busy until the unlock animation's callback clears the flag.
		m_bIsBusy = true;
		BaseCanvas<UnlockStadiumCanvas>.Instance.Open(OnUnlockAnimEnded);
		StartCoroutine(DelayUpdateLockController());
	}
	
	void OnUnlockAnimEnded()
	{
		m_bIsBusy = false;
	}
	
	IEnumerator DelayUpdateLockController()
	{
		float fTimeStart = Time.realtimeSinceStartup;
		// Uses real time, so the 1.583 s wait before refreshing the locks is independent of
		// Time.timeScale.
		while(Time.realtimeSinceStartup < fTimeStart+1.583f)
		{
			yield return null;
		}
		UpdateLockController();
	}
	
	private void ShowWarning()
	{
		Utilities.CurrencyConfirmation(true, OpenShop, null);
	}
	
	private void OpenShop()
	{
		// Auto-scroll and analytics happen only when Utilities.OpenShop reports success.
		if(Utilities.OpenShop())
		{
			BaseCanvas<ShopOverlay>.Instance.AutoScroll(true);
			Analytics.StoreIAPOpen(Analytics.IAPShopOpenedFrom.InsufficientCurrencyUnlockCardSlots);
		}
	}
	
	private void SetUpUI()
	{
		// Horizontal fill makes the fillAmount set in UpdateBars grow each bar from one side.
		m_imgBarPower.fillMethod = Image.FillMethod.Horizontal;
		m_imgBarAccuracy.fillMethod = Image.FillMethod.Horizontal;
		m_imgBarScore.fillMethod = Image.FillMethod.Horizontal;
		m_imgBarCoin.fillMethod = Image.FillMethod.Horizontal;
	}

	private void OnEnable()
	{
		// Hides every card view first; UpdateDisplayCards then turns on only the views for
		// equipped cards.
		for(int i = 0; i < m_lCardView.Count; ++i)
		{
			m_lCardView[i].gameObject.SetActive(false);
		}

		UpdateDisplayBooster();
		UpdateDisplayCards();

		// Get Tokens, Bonuses
		BonusManager.Create();
		BonusManager.Instance.GetUpdatedBonuses();
		
		UpdateBars();
		
		// Refreshes boost views only when both the shop manager and its component exist.
		if(BoostShopManager.instanceShopManager != null && BoostShopManager.instanceShopManager.GetComponent<BoostShopManager>() != null)
		{
			BoostShopManager.instanceShopManager.GetComponent<BoostShopManager>().UpdateAllBoostView();
		}
	}

	public void UpdateBars()
	{
		// Skips the work while closed; UnequipCard and UpdateBoosterView call this regardless of
		// state.
		if (!IsOpen) {
			return;
		}

		BonusManager.Instance.GetUpdatedBonuses();
		m_imgBarPower.fillAmount	= BonusManager.Instance.GetBonusPowerAsPercent();
		m_imgBarAccuracy.fillAmount	= BonusManager.Instance.GetBonusContactAsPercent();
		m_imgBarScore.fillAmount	= BonusManager.Instance.GetBonusScoreAsPercent();
		m_imgBarCoin.fillAmount		= BonusManager.Instance.GetBonusCoinsAsPercent();
		
		// Each fraction used as a fill is scaled by 100 and rounded for its label, for example
		// 0.456 shows as "46%"; the same scaled value picks the text colour.
		m_textPowerValue.text		= Mathf.RoundToInt(BonusManager.Instance.GetBonusPowerAsPercent() * 100.0f) + "%";
		m_textAccuracyValue.text	= Mathf.RoundToInt(BonusManager.Instance.GetBonusContactAsPercent() * 100.0f) + "%";
		m_textScoreValue.text		= Mathf.RoundToInt(BonusManager.Instance.GetBonusScoreAsPercent() * 100.0f) + "%";
		m_textCoinValue.text		= Mathf.RoundToInt(BonusManager.Instance.GetBonusCoinsAsPercent() * 100.0f) + "%";
		
		Utilities.SetColor(m_textPowerValue, 	BonusManager.Instance.GetBonusPowerAsPercent() 	* 100.0f);
		Utilities.SetColor(m_textAccuracyValue, BonusManager.Instance.GetBonusContactAsPercent() * 100.0f);
		Utilities.SetColor(m_textScoreValue, 	BonusManager.Instance.GetBonusScoreAsPercent() 	* 100.0f);
		Utilities.SetColor(m_textCoinValue, 	BonusManager.Instance.GetBonusCoinsAsPercent() 	* 100.0f);
		
	}

	public void UpdateDisplayBooster()
	{
		// Starts from an empty slot with the unequip button hidden, then rebuilds.
		m_tUnequipBooster.gameObject.SetActive(false);
		ClearChildContents(m_tBoosterSlot);
		int iEquiped = SaveMngr.Instance.GetEquipBooster();

		// Re-equips the saved boost only if at least one is still owned; IsBoostEquipped below may
		// also be true from an earlier equip.
		if(iEquiped > 0)
		{
			if(boost.Database.Instance().GetBoostInfo(iEquiped).m_uiNumOwned > 0)
			{
				boost.Database.Instance().EquipBoost(iEquiped);
			}
		}

		if(boost.Database.Instance().IsBoostEquipped())
		{
			BoostInfo equippedBoost = boost.Database.Instance().GetCurrentEquippedBoost();
			// A fresh BoostView is instantiated on each refresh; ClearChildContents above removed
			// the previous one.
			GameObject obj = Instantiate(Resources.Load("Prefabs/Card/BoostView")) as GameObject;
			obj.GetComponent<BoostView>().m_BoosterIndex = equippedBoost.m_iNumber;
			obj.GetComponent<BoostView>().SetBtnInfoActive(false);
			obj.transform.SetParent(m_tBoosterSlot);
			// Scale and position are reset after SetParent so the view sits centred in the slot at
			// its own size.
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			obj.GetComponent<BoostView>().SetRankIndicatorActive(false);
			m_tUnequipBooster.gameObject.SetActive(true);
			// Keeps the add-booster button as the slot's last child.
			m_btnAddBooster.SetAsLastSibling();
		}
	}

	public void UpdateDisplayCards()
	{
		List<card.CardInstance> lCards = new List<card.CardInstance>();

		// Reads the three saved slot ids; an id of 0 or below, or one missing from the card
		// database, leaves that slot empty.
		for(int i = 0; i < 3; ++i)
		{
			int cardID = SaveMngr.Instance.GetEquipCard(i);
			if(cardID > 0 && card.Database.Instance().GetCard(cardID) != null)
			{
				// Tags each card with its slot so the loop below can index m_lCardView by
				// GetEquip(); the list needs one view per slot, at least three.
				card.Database.Instance().GetCard(cardID).SetEquip(i);
				lCards.Add(card.Database.Instance().GetCard(cardID));
			}
		}

		CardDataXml cardData = CardDataXml.Load();
		CardDataXml.CardInfo[] arrCardInfo = cardData.cardInfo;

		for(int iEquippedCardsCtr = 0; iEquippedCardsCtr < lCards.Count; ++iEquippedCardsCtr)
		{
			card.CardInstance currCard = lCards[iEquippedCardsCtr];
			Transform displayLocation = null;
			if(currCard.GetEquip() == 0)
			{
				displayLocation = m_tCardSlot1;
			}else if(currCard.GetEquip()== 1)
			{
				displayLocation = m_tCardSlot2;
			}else if(currCard.GetEquip()== 2)
			{
				displayLocation = m_tCardSlot3;
			}
			
			// A view is filled only for a card whose info number is positive.
			if(currCard.GetCardInfo().GetNumber() > 0)
			{
				m_lCardView[currCard.GetEquip()].gameObject.SetActive(true);

				m_lCardView[currCard.GetEquip()].SetInfoButtonActive(false);
				m_lCardView[currCard.GetEquip()].m_CardIndex = currCard.GetCardInfo().GetNumber();
				m_lCardView[currCard.GetEquip()].UpdateContents();
			}
		}
	}

	public void UnequipCard(int p_slotToRemove)
	{
		// Blocked during onboarding, like the unequip-booster and back actions.
		if(!UserSettingsManager.Instance.IsOnboardingDone) { return; }
		SfxMngr.PlaySfxUI(SfxUiType.CardUnequip);
		// Clears the slot in both the card database and the save, then hides its view and
		// recomputes the bars.
		card.Database.Instance().UnequipCard(p_slotToRemove);
		SaveMngr.Instance.UnequipCard(p_slotToRemove);
		m_lCardView[p_slotToRemove].gameObject.SetActive(false);
		UpdateBars();
	}

	string ConvertAsAddPercentFormat(float p_value)
	{
		if(p_value > 0.0f)
		{
			return "+" + (p_value * 100.0f).ToString("G7") + "%";
		}
		return (p_value * 100.0f).ToString("G7") + "%";
	}

	public void UnequipBooster()
	{
		if(!UserSettingsManager.Instance.IsOnboardingDone) { return; }
		SfxMngr.PlaySfxUI(SfxUiType.CardUnequip);
		// Removes the boost, then clears its BoostView child and refreshes the bars.
		boost.Database.Instance().RemoveBoost();
		UpdateBoosterView();
	}

	public void UpdateBoosterView()
	{
		ClearChildContents(m_tBoosterSlot);
		UpdateBars();
	}

	void ClearChildContents(Transform p_parent)
	{
		if(p_parent.childCount > 0)
		{
			foreach(Transform child in p_parent.transform)
			{
				// Only children carrying a BoostView are destroyed, so other children such as the
				// add-booster button stay; Destroy takes effect at the end of the frame, which
				// lets the loop keep iterating.
				if(child.GetComponent<BoostView>() != null)
				{
					Destroy(child.gameObject);
				}
			}
		}
	}

	protected override void CheckDeviceBackButton()
	{
		// While the tutorial manager exists, the device back button does nothing on this overlay.
		if(MonoManager<CardsBoostsTutorialMngr>.Instance != null) return;

		base.CheckDeviceBackButton();
	}
}
