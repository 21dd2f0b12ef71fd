/*
 * Plays the reveal of a three-card pack. The player flips each card back, then steps through a
 * fusion sequence that moves each revealed card onto a shared level-up card and animates its level
 * or experience change. SetPackContents must be called before OpenByIndex, which lays normal cards
 * and then maxed cards into the three slots and works out a copy count per slot. OnClickNext
 * drives a state machine over FusingCard. Each step plays an Animator clip and starts coroutines
 * that poll until the clip ends, then advance the state and show Next again. Closing refreshes the
 * cards-and-boosts overlay and then runs the optional callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using card;

public class CardPackOpenOverlay : BaseOverlay<CardPackOpenOverlay>
{
    [SerializeField]
    private List<Image> m_cardPacks = new List<Image>();
    [SerializeField]
    private List<GameObject> m_cardBacks = new List<GameObject>();
    [SerializeField]
    private List<CardView> m_cards = new List<CardView>();

    [SerializeField]
    public int m_cardPackIndex;

    [SerializeField]
    private GameObject m_nextBtn;
    [SerializeField]
    private GameObject m_skipBtn;

    [SerializeField]
    private CardView m_levelUpCard;
    [SerializeField]
    private CardView m_levelUpTopCard;
    [SerializeField]
    private GameObject m_topCardSpotLight;

    [SerializeField]
    private GameObject m_levelUpStar;
    [SerializeField]
    private GameObject m_levelUpCoin;

    /// <summary>
    /// Fusion steps in order: START fuses slot 0, LEFT_CARD slot 1 and MID_CARD slot 2. RIGHT_CARD
    /// returns the last card and shows the final views, and DONE closes on the next press.
    /// </summary>
    private enum FusingCard { START = 0, LEFT_CARD = 1, MID_CARD = 2, RIGHT_CARD = 3, DONE = 4 };
    FusingCard m_fusingCard;
    Animator m_animator;

    /// <summary>
    /// m_lBIsCardLevelUp is indexed by m_cardLevelUpIndex (0 to 2) during fusion and cleared for
    /// every slot at DONE, so it needs at least as many entries as m_cards. This class only reads
    /// and clears it.
    /// </summary>
    public int m_indexBIsCardlevelUp;
    public List<bool> m_lBIsCardLevelUp = new List<bool>();
    /// <summary>
    /// Slot handled by the current fusion step. It is reset to 0 when the third card is flipped and
    /// incremented once per finished level-up clip.
    /// </summary>
    int m_cardLevelUpIndex;
    /// <summary>
    /// Number of card backs flipped so far in this reveal.
    /// </summary>
    int m_cardOpened;

    /// <summary>
    /// True when the card being fused is at max level now but was not before. It makes
    /// PlayLevelUpParticle show the coin effect instead of the star.
    /// </summary>
    bool m_bIsNextCardMaxed;

    List<int> m_lContentCards = new List<int>();
    List<int> m_lContentMaxCards = new List<int>();
    List<int> m_lUnobtainedCards = new List<int>();

    System.Action m_callback;

    /// <summary>
    /// For each slot, how many slots from that one to the last hold the same card, itself included;
    /// set in OpenByIndex. It has exactly three entries and is indexed over m_cards, so m_cards
    /// must hold exactly three views.
    /// </summary>
    int[] m_lLevelDownCount = new int[3];

	// Use this for initialization
	void Start ()
    {        
        m_nextBtn.SetActive(false);
        m_skipBtn.SetActive(false);
        m_animator = GetComponent<Animator>();
        m_topCardSpotLight.SetActive(false);
    }

    /// <summary>
    /// The lists are stored by reference, not copied. The previous lists are cleared before being
    /// replaced, so a list passed in on one call is emptied by the next call. Normal and maxed
    /// counts together must fit the three slots.
    /// </summary>
    public void SetPackContents(List<int> p_cardContents, List<int> p_maxCardContents)
    {
        m_lContentCards.Clear();
        m_lContentMaxCards.Clear();
        m_lContentCards = p_cardContents;
        m_lContentMaxCards = p_maxCardContents;

        m_lUnobtainedCards.Clear();
        m_lUnobtainedCards = card.Database.Instance().GetUnobtainedCardsList();
    }

    //pack index retrieves pack details
    public void OpenByIndex(int p_iPackIndex, System.Action p_callback = null)
    {
        //set pack cover from pack index
        Sprite cardPackSprite = MonoManager<ImageRefMngr>.Instance.GetCardPack(ShopConstants.CARD_PACK_ICONSRC[p_iPackIndex]);
        m_callback = p_callback;

        // Every pack image gets the same cover, and every card back becomes clickable again for a
        // fresh reveal.
        for (int cardPackID = 0; cardPackID < m_cardPacks.Count; cardPackID++)
        {
            m_cardPacks[cardPackID].GetComponent<Image>().sprite = cardPackSprite;
            m_cardBacks[cardPackID].GetComponent<Button>().interactable = true;
        }

        //Set up display cards in level up form
        int currentCard = 0;
        // Normal cards fill slots from 0 and maxed cards take the following slots. For example,
        // with two normal cards and one maxed card, slots 0 and 1 hold the normal cards and slot 2
        // the maxed one.
        for (int i = 0; i < m_lContentCards.Count; i++)
        {
            CardView cardView = m_cards[currentCard];

            cardView.m_CardIndex = m_lContentCards[i];
            cardView.SetNameActive(true, Color.white);
            cardView.SetIconNewActive(false);
            cardView.SetInfoButtonActive(false);
            cardView.SetConvertToMoneyActive(false);
            cardView.SetCustomizeContent(CardView.CardViewState.Normalized);

            if(card.Database.Instance().GetCard(cardView.m_CardIndex).IsNew)
            {
                cardView.SetIconNewActive(true);
            }

            currentCard++;
        }

        // Continues from the slot where the normal cards stopped, using the same counter.
        for (int i = 0; i < m_lContentMaxCards.Count; i++)
        {
            CardView cardView = m_cards[currentCard];

            cardView.m_CardIndex = m_lContentMaxCards[i];
            cardView.SetNameActive(true, Color.white);
            cardView.SetInfoButtonActive(false);
            cardView.SetConvertToMoneyActive(false);
            cardView.SetCustomizeContent(CardView.CardViewState.Normalized);

            currentCard++;
        }        

        // Worked counts: A,A,A gives 3,2,1; A,A,B and A,B,A give 2,1,1; A,B,B gives 1,2,1; three
        // different cards give 1,1,1. Each count is cast to the card's view state before fusion
        // and used minus one after it.
        if (m_cards[0].m_CardIndex == m_cards[1].m_CardIndex)
        {
            m_lLevelDownCount[0] = 2;
            m_lLevelDownCount[1] = 1;
            m_lLevelDownCount[2] = 1;

            if (m_cards[0].m_CardIndex == m_cards[2].m_CardIndex)
            {
                m_lLevelDownCount[0] = 3;
                m_lLevelDownCount[1] = 2;
                m_lLevelDownCount[2] = 1;
            }
        }
        else if(m_cards[0].m_CardIndex == m_cards[2].m_CardIndex)
        {
            m_lLevelDownCount[0] = 2;
            m_lLevelDownCount[1] = 1;
            m_lLevelDownCount[2] = 1;
        }
        else if (m_cards[1].m_CardIndex == m_cards[2].m_CardIndex)
        {
            m_lLevelDownCount[0] = 1;
            m_lLevelDownCount[1] = 2;
            m_lLevelDownCount[2] = 1;
        }
        else
        {
            m_lLevelDownCount[0] = 1;
            m_lLevelDownCount[1] = 1;
            m_lLevelDownCount[2] = 1;
        }

        // Open runs last, so the overlay appears with covers and slots already set.
        Open();
    }

    public override void SetSortingOrder(int p_order)
    {
        // The requested order is ignored; this overlay always sorts at 300.
        base.SetSortingOrder(300);
    }

    public void OnCardOpen(Button p_card)
    {
        // Disabling the button stops a second tap on the same card from being counted twice.
        p_card.interactable = false;
        p_card.GetComponent<Animator>().Play("CardFlip");

        SfxMngr.PlaySfxUI(SfxUiType.CardUnveil);
        m_cardOpened++;

        // After the third flip, the fusion state is rewound to START so the first Next press
        // begins with slot 0.
        if (m_cardOpened >= 3)
        {
            m_nextBtn.SetActive(true);
            Reset();
        }
    }

    void Reset()
    {
        m_cardLevelUpIndex = 0;
        m_fusingCard = FusingCard.START;
        m_cardOpened = 0;
    }

    public void OnClickNext()
    {
        m_nextBtn.SetActive(false);
        m_topCardSpotLight.SetActive(false);

        // Each press handles the current state. OnClickNext never changes m_fusingCard itself; the
        // coroutines advance it when the clips end.
        switch(m_fusingCard)
        {
            case FusingCard.START:
                {
                    // Slot 0's card is loaded into both level-up views. The top view shows Default
                    // if the card has just reached max level, otherwise the state cast from its
                    // copy count.
                    m_animator.Play("FusionLeftCardToMid");
                    m_levelUpCard.m_CardIndex = m_cards[0].m_CardIndex;
                    m_levelUpCard.SetCustomizeContent(CardView.CardViewState.Normalized);
                    m_levelUpTopCard.m_CardIndex = m_cards[0].m_CardIndex;
                    CardInstance levelUpTopCard = card.Database.Instance().GetCard(m_levelUpTopCard.m_CardIndex);

                    if (levelUpTopCard.GetLevel() >= Database.Instance().GetMaxLevel() && !levelUpTopCard.WasPreviouslyLevelMax)
                    {
                        m_bIsNextCardMaxed = true;
                        m_levelUpTopCard.SetCustomizeContent(CardView.CardViewState.Default);
                    }
                    else
                    {
                        m_bIsNextCardMaxed = false;
                        m_levelUpTopCard.SetCustomizeContent((CardView.CardViewState)m_lLevelDownCount[0]);
                    }

                    StartCoroutine(FusingCardAnimChecker());

                    // Skip becomes available only once fusion has started.
                    m_skipBtn.SetActive(true);
                }
                break;

            case FusingCard.LEFT_CARD:
                {
                    // Slot 0 has been fused, so it is redrawn with its count minus one; for
                    // example, a count of 3 becomes view state 2.
                    m_cards[0].SetCustomizeContent((CardView.CardViewState) (m_lLevelDownCount[0] - 1));
                    m_animator.Play("FusionLeftCardToOrigin");

                    m_levelUpCard.m_CardIndex = m_cards[1].m_CardIndex;
                    m_levelUpCard.SetCustomizeContent(CardView.CardViewState.Normalized);
                    m_levelUpTopCard.m_CardIndex = m_cards[1].m_CardIndex;
                    CardInstance levelUpTopCard = card.Database.Instance().GetCard(m_levelUpTopCard.m_CardIndex);

                    if (levelUpTopCard.GetLevel() >= Database.Instance().GetMaxLevel() && !levelUpTopCard.WasPreviouslyLevelMax)
                    {
                        m_bIsNextCardMaxed = true;
                        m_levelUpTopCard.SetCustomizeContent(CardView.CardViewState.Default);
                    }
                    else
                    {
                        m_bIsNextCardMaxed = false;
                        m_levelUpTopCard.SetCustomizeContent((CardView.CardViewState)m_lLevelDownCount[1]);
                    }

                    StartCoroutine(FusingCardAnimChecker());
                }
                break;

            case FusingCard.MID_CARD:
                {
                    // With two cards fused, slots 0 and 1 both drop one count before slot 2 is
                    // loaded.
                    m_cards[0].SetCustomizeContent((CardView.CardViewState)(m_lLevelDownCount[0] - 1));
                    m_cards[1].SetCustomizeContent((CardView.CardViewState)(m_lLevelDownCount[1] - 1));

                    m_animator.Play("FusionCenterCardToOrigin");
                    m_levelUpCard.m_CardIndex = m_cards[2].m_CardIndex;
                    m_levelUpCard.SetCustomizeContent(CardView.CardViewState.Normalized);
                    m_levelUpTopCard.m_CardIndex = m_cards[2].m_CardIndex;
                    CardInstance levelUpTopCard = card.Database.Instance().GetCard(m_levelUpTopCard.m_CardIndex);

                    if (levelUpTopCard.GetLevel() >= Database.Instance().GetMaxLevel() && !levelUpTopCard.WasPreviouslyLevelMax)
                    {
                        m_bIsNextCardMaxed = true;
                        m_levelUpTopCard.SetCustomizeContent(CardView.CardViewState.Default);
                    }
                    else
                    {
                        m_bIsNextCardMaxed = false;
                        m_levelUpTopCard.SetCustomizeContent((CardView.CardViewState)m_lLevelDownCount[2]);
                    }

                    StartCoroutine(FusingCardAnimChecker());
                }
                break;

            case FusingCard.RIGHT_CARD:
                {
                    // Every slot drops one count. The loop indexes the three-entry
                    // m_lLevelDownCount by m_cards, so it also needs exactly three views.
                    for (int i = 0; i < m_cards.Count; i++)
                    {
                        m_cards[i].SetCustomizeContent((CardView.CardViewState) (m_lLevelDownCount[i] - 1));
                    }

                    m_animator.Play("FusionRightCardToOrigin");
                    StartCoroutine(FusingCardAnimChecker());
                }
                break;

            case FusingCard.DONE:
                {
                    for (int i = 0; i < m_cards.Count; i++)
                    {
                        // Clears the level-up flags for every slot before the overlay closes.
                        m_lBIsCardLevelUp[i] = false;
                    }

                    BaseCanvas<TopBarHud>.Instance.UpdateCards();

                    int prevCoins = SaveMngr.Instance.GetCurrency(Currency.eCOINS);
                    // Difference between the saved coin count and the player's current coins; only
                    // a positive gap is added. For example, saved 500 and current 450 adds 50,
                    // while saved 400 and current 450 adds nothing.
                    int newCoins = prevCoins - PlayerDataMngr.Instance.Coins;

                    if (newCoins > 0)
                    {
                        PlayerDataMngr.Instance.AddPlayerCoins(newCoins, true);
                    }

                    // Close runs before the callback, so the callback sees the tutorial and
                    // cards-and-boosts updates in Close already done.
                    Close();

                    if (m_callback != null)
                    {
                        m_callback();
                    }
                }
                break;
        }
    }

    //For Skip Button //
    public void OnClickSkip()
    {
        m_skipBtn.SetActive(false);
        // Jumps straight to the last step. StopAllCoroutines ends any checker still polling so it
        // cannot advance the state afterwards. The RIGHT_CARD checker then sets DONE and resets
        // every slot to Default.
        m_fusingCard = FusingCard.RIGHT_CARD;
        StopAllCoroutines();
        m_animator.Play("FusionRightCardToOrigin");
        StartCoroutine(FusingCardAnimChecker());
    }

    public void SpotlightActive()
    {
        m_topCardSpotLight.SetActive(true);
        // Restarts the spotlight clip from its beginning on layer 0 on each call.
        m_topCardSpotLight.GetComponent<Animator>().Play("SpotlightOpen", 0, 0);
    }

    private void OpenCardBackInfo()
    {
        // Called by name through Invoke further down, so renaming it breaks that call without a
        // compile error.
        BaseCanvas<CardBackInfoOverlay>.Instance.Open(m_levelUpTopCard.m_CardIndex);
    }

    IEnumerator FusingCardAnimChecker()
    {
        bool isDone = false;
        while (!isDone)
        {
            // Yielding WaitForSeconds(0) makes the loop check roughly once per frame. A clip
            // counts as finished once normalizedTime on layer 0 passes 0.999.
            yield return new WaitForSeconds(0);

            if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.999f) //Check if animation is done
            {
                isDone = true;

                switch (m_fusingCard)
                {
                    case FusingCard.START:
                    case FusingCard.LEFT_CARD:
                    case FusingCard.MID_CARD:
                        {   
                            // A set level-up flag for this slot plays FusionLevelUp. Otherwise, a
                            // card at level 1 whose progress, after removing this slot's copy
                            // count, is negative plays CardScaleUp; for example, level 1 with
                            // progress -0.2 scales up. Every other case plays FusionExpUp.
                            if (m_lBIsCardLevelUp[m_cardLevelUpIndex])
                            {
                                m_animator.Play("FusionLevelUp");
                            }
                            else
                            {
                                CardInstance levelUpCard = Database.Instance().GetCard(m_levelUpTopCard.m_CardIndex);

                                int cardLevel = levelUpCard.GetLevel();
                                float cardExp = levelUpCard.GetProgressForNextLevelWithCardDown(m_lLevelDownCount[m_cardLevelUpIndex]);

                                if (cardLevel == 1 && cardExp < 0)
                                {
                                    //LevelUp
                                    m_animator.Play("CardScaleUp");

                                    if (!UserSettingsManager.Instance.IsOnboardingDone)
                                    {
                                        // During onboarding, the card back info for the top card
                                        // opens 0.2 seconds after the scale-up starts.
                                        Invoke("OpenCardBackInfo", 0.2f);
                                    }
                                }
                                else
                                {
                                    m_animator.Play("FusionExpUp");
                                }
                            }

                            // Chains into the level-up checker, which advances the state once this
                            // clip ends.
                            StartCoroutine(LevelUpAnimChecker());
                        }
                        break;

                    case FusingCard.RIGHT_CARD:
                        {
                            // The state becomes DONE here, so the next press of Next closes the
                            // overlay.
                            m_fusingCard = FusingCard.DONE;
                    
                            int currentCard = 0;
                            //Normal Cards
                            for (int i = 0; i < m_lContentCards.Count; i++)
                            {
                                CardView cardView = m_cards[currentCard];
                    
                                cardView.m_CardIndex = m_lContentCards[i];
                                cardView.SetNameActive(true, Color.white);
                                cardView.SetIconNewActive(false);
                                cardView.SetInfoButtonActive(true);
                                cardView.SetConvertToMoneyActive(false);
                                // Raycasts are allowed again so the final cards' info buttons
                                // respond; Close blocks them again.
                                cardView.GetComponent<CanvasGroup>().blocksRaycasts = true;
                                cardView.SetCustomizeContent(CardView.CardViewState.Default);

                                if (card.Database.Instance().GetCard(cardView.m_CardIndex).IsNew)
                                {
                                    cardView.SetIconNewActive(true);
                                }
                    
                                currentCard++;
                            }
                            //Maxed Cards
                            for (int i = 0; i < m_lContentMaxCards.Count; i++)
                            {
                                CardView cardView = m_cards[currentCard];
                    
                                cardView.m_CardIndex = m_lContentMaxCards[i];
                                cardView.SetNameActive(true, Color.white);
                                cardView.SetInfoButtonActive(true);
                                // Only maxed cards offer conversion to money.
                                cardView.SetConvertToMoneyActive(true);
                                cardView.GetComponent<CanvasGroup>().blocksRaycasts = true;
                                cardView.SetCustomizeContent(CardView.CardViewState.Default);

                                currentCard++;
                            }
                    
                            m_nextBtn.SetActive(true);
                        }
                        break;

                    case FusingCard.DONE:
                        //Do nothing
                        break;
                }
            }
        }
    }

    //Level Up and Card Level Checker
    IEnumerator LevelUpAnimChecker()
    {
        bool isDone = false;
        while (!isDone)
        {
            yield return new WaitForSeconds(0);

            if (m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.999f) //Check if animation is done
            {
                // Settles the top card's display: Default when it has just reached max level,
                // Normalized when one copy is owned. Otherwise the progress bar animates by this
                // slot's copy count.
                CardInstance levelUpCard = Database.Instance().GetCard(m_levelUpTopCard.m_CardIndex);

                if (levelUpCard.GetLevel() >= Database.Instance().GetMaxLevel() && !levelUpCard.WasPreviouslyLevelMax)
                {
                    m_levelUpTopCard.SetCustomizeContent(CardView.CardViewState.Default);
                }
                else if (levelUpCard.GetNumCopiesOwned() == 1)
                {
                    //No need to Level Down
                    m_bIsNextCardMaxed = false;
                    m_levelUpTopCard.SetCustomizeContent(CardView.CardViewState.Normalized);
                }
                else
                {
                    m_levelUpTopCard.LerpProgressBar(m_lLevelDownCount[m_cardLevelUpIndex]);
                }

                // The slot index moves on together with the state, so both always point at the
                // same step.
                m_cardLevelUpIndex++;

                switch (m_fusingCard)
                {
                    case FusingCard.START:
                        m_fusingCard = FusingCard.LEFT_CARD;
                        break;

                    case FusingCard.LEFT_CARD:
                        m_fusingCard = FusingCard.MID_CARD;
                        break;

                    case FusingCard.MID_CARD:
                        // Skip is hidden once only the last step remains.
                        m_skipBtn.SetActive(false);
                        m_fusingCard = FusingCard.RIGHT_CARD;
                        break;

                    case FusingCard.RIGHT_CARD:
                        m_fusingCard = FusingCard.DONE;
                        break;
                }

                // Next reappears only after this step's clip has fully finished.
                m_nextBtn.SetActive(true);
                isDone = true;
            }
        }
    }

    public override void Close()
    {
        // Blocking raycasts keeps the cards from receiving taps while the overlay is closed.
        for (int i = 0; i < m_cards.Count; i++)
        {
            m_cards[i].GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        m_nextBtn.SetActive(false);

        // Stops any polling coroutine so it cannot change state or play clips after closing.
        StopAllCoroutines();

        // When closing completes the OpenCardPack tutorial step, the tutorial advances by one
        // step, shows its details, and the pack shop is closed too.
        if (Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.OpenCardPack))
        {
            CardsBoostsTutorialMngr inst = MonoManager<CardsBoostsTutorialMngr>.Instance;
            inst.CurrentStep = inst.CurrentStep + 1;
            MonoManager<CardsBoostsTutorialMngr>.Instance.OpenTutorialDetails();

            BaseCanvas<CardPackShopOverlay>.Instance.Close();
        }

        BaseCanvas<CardsAndBoostsOverlay>.Instance.UpdateDisplayCards();
        BaseCanvas<CardsAndBoostsOverlay>.Instance.UpdateBars();

		base.Close();
    }

    //Particle Effects
    public void PlayLevelUpParticle()
    {
        // Coin effect for a card that just reached max level, star effect otherwise; ResetParticle
        // hides both.
        if (m_bIsNextCardMaxed)
        {
            m_levelUpCoin.SetActive(true);
        }
        else 
        {
            m_levelUpStar.SetActive(true);
        }
    }

    public void ResetParticle()
    {
        m_levelUpCoin.SetActive(false);
        
        m_levelUpStar.SetActive(false);
    }

    public void PlaySFX(SfxUiType p_SFXtype)
    {
        SfxMngr.PlaySfxUI(p_SFXtype);
    }

    protected override void CheckDeviceBackButton()
    {
        // The device back button presses Skip while it is visible and Next otherwise; with neither
        // visible it does nothing.
        if (ShouldTriggerBackButton(false))
        {
            if (m_skipBtn.activeInHierarchy)
            {
                OnClickSkip();
            }
            else if (m_nextBtn.activeInHierarchy)
            {
                OnClickNext();
            }
        }
    }
}
