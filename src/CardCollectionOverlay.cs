/*
 * Shows the player's owned, unequipped cards in a horizontal slider and lets them equip one or
 * open the card pack shop. Start builds one view per card index, once. UpdateCardListContents then
 * decides which views are visible from the card database, and it also runs on every enable. After
 * that it refreshes navigation, the top bar and the scroll-snap bounds. During the
 * CollectCardsWindow tutorial step, Open raises a flag that Update reads every frame to keep the
 * top bar in its no-back mode, and Close lowers it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using card;
using System.Linq;

public class CardCollectionOverlay : BaseAnimatedOverlay<CardCollectionOverlay>
{

    [SerializeField]
    private Text                                    m_txtEmptyCardList;
    [SerializeField]
    private Transform                               m_tSliderContainer;
    [SerializeField]
    private Button                                  m_btnBuyCards;

    /// <summary>
    /// One instantiated view per card index, in index order. LoadCardList fills it once; afterwards
    /// views are only shown or hidden.
    /// </summary>
    private List<GameObject> m_lCards = new List<GameObject>();

    /// <summary>
    /// Open sets this for the tutorial step and Close clears it. While it is true, Update
    /// re-applies the NoBack top bar every frame, so any other switch of the top bar mode is
    /// overridden on the next frame.
    /// </summary>
    private bool m_bTempQuickFix;
    private bool m_bQuickFixActive;

    protected override void Awake()
    {
        base.Awake();
        m_btnBuyCards.onClick.AddListener(() => OnClickOpenCardShop());
    }

    void Start()
    {
        LoadCardList();
    }

    protected override void Update()
    {
        base.Update();
        if (m_bTempQuickFix)
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.NoBack);
        }
    }

    public override void Open()
    {
        base.Open();

        if (Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.CollectCardsWindow))
        {
            m_bTempQuickFix = true;
            m_bQuickFixActive = false;

            GetComponent<CardsBoostsTutorialHelper>().FocusOverlay();
            m_btnBuyCards.gameObject.SetActive(false);
        }
    }

    public override void Close()
    {
        // Undoes exactly what Open set up for the tutorial step. It must run before base.Close
        // whenever Open set it up, even if the step has since been completed.
        if (m_bTempQuickFix)
        {
            m_bQuickFixActive = false;
            m_bTempQuickFix = false;

            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Home);
            GetComponent<CardsBoostsTutorialHelper>().RemoveFocusOverlay();
            m_btnBuyCards.gameObject.SetActive(true);
        }

        base.Close();
    }

    public override void OnClickBack()
    {
        base.OnClickBack();
        BaseCanvas<CardsAndBoostsOverlay>.Instance.Open();
    }

    public void OnClickOpenCardShop()
    {
        BaseCanvas<CardPackShopOverlay>.Instance.Open();

        Analytics.StorePackOpen(Analytics.CardPackShopOpenedFrom.CardCollection);
    }

    void OnEnable()
    {
        // Returns the slider to its first position each time the overlay is shown. Unity runs
        // OnEnable before Start, so on the first enable m_lCards is still empty and only the
        // navigation, top bar and scroll bounds update.
        m_tSliderContainer.transform.localPosition = Vector3.zero;
        UpdateCardListContents();
    }

    private void UpdateNavigations()
    {
        //Navigation arrows
        if (card.Database.Instance().GetCards().Count <= 0)
        {
            // With no cards in the database at all, the empty-list text is shown and scroll-snap
            // navigation is switched off.
            m_txtEmptyCardList.gameObject.SetActive(true);
            CardCollectionScrollSnap.Instance.m_enableNavigation = false;
        }
        else
        {
            m_txtEmptyCardList.gameObject.SetActive(false);
            CardCollectionScrollSnap.Instance.m_enableNavigation = true;
        }
    }

    private void LoadCardList()
    {
        // Card indices run from 1 to CARD_COUNT inclusive; with CARD_COUNT 20 the loop creates
        // views for cards 1 through 20.
        int startIndex = 1;
        int listCount = Constants.CARD_COUNT;
        bool bIsTutorialRunning = Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.CollectCardsWindow);

        for (int i = startIndex; i < listCount + startIndex; i++)
        {
            GameObject goCardItem = Instantiate(Resources.Load("Prefabs/Card/CardView")) as GameObject;
            goCardItem.GetComponent<CardView>().m_CardIndex = i;
            goCardItem.transform.SetParent(m_tSliderContainer.transform);
            goCardItem.transform.localScale = Vector3.one;
            goCardItem.GetComponent<CardView>().SetNameActive(true);
            goCardItem.GetComponent<CardView>().AddLayoutComponent();
            if (bIsTutorialRunning)
            {
                // goCardItem is declared inside the loop body, so each listener captures its own
                // view. The tutorial choice is fixed when the view is built: views created while
                // the step is available keep calling EquipCard, and all others call
                // ConfirmEquipCard.
                goCardItem.GetComponent<Button>().onClick.AddListener(() => goCardItem.GetComponent<CardView>().EquipCard());
            }
            else
            {
                goCardItem.GetComponent<Button>().onClick.AddListener(() => goCardItem.GetComponent<CardView>().ConfirmEquipCard());
            }
            m_lCards.Add(goCardItem);
        }

        UpdateCardListContents();
    }

    public void UpdateCardListContents()
    {
        for (int i = 0; i < m_lCards.Count; i++)
        {
            // Each view starts hidden and only indices present in the database can show. Of those,
            // equipped cards are hidden again: if card 5 is owned and equipped it stays hidden,
            // and if owned and unequipped it shows.
            m_lCards[i].gameObject.SetActive(false);
            if (card.Database.Instance().GetCards().ContainsKey(m_lCards[i].GetComponent<CardView>().m_CardIndex))
            {
                m_lCards[i].gameObject.SetActive(true);
                if (card.Database.Instance().GetCard(m_lCards[i].GetComponent<CardView>().m_CardIndex).IsEquipped())
                {
                    m_lCards[i].gameObject.SetActive(false);
                }
                else
                {
                    m_lCards[i].gameObject.SetActive(true);
                }
                // UpdateContents runs for every owned card, hidden or not, so equipped views are
                // kept current as well.
                m_lCards[i].GetComponent<CardView>().UpdateContents();
            }
        }

        UpdateNavigations();

        BaseCanvas<TopBarHud>.Instance.UpdateCards();

        // Runs only after every view's visibility has been settled.
        GetComponent<CardCollectionScrollSnap>().UpdateMaxPos();
    }

    /// <summary>
    /// Routes to OnClickBack, which reopens the cards-and-boosts overlay after the base back
    /// handling.
    /// </summary>
    public void CallbackButton()
    {
        OnClickBack();
    }
}
