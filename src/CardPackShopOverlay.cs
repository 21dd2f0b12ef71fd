/*
 * Lists every card pack in a scrollable container. During onboarding it swaps the first pack for a
 * duplicate that the tutorial can point at. Awake decides once whether onboarding is running and
 * builds the list. That same flag governs the event subscriptions in OnEnable and OnDisable, so
 * they always pair up. The tutorial's static events toggle which of the two first packs is
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardPackShopOverlay : BaseAnimatedOverlay<CardPackShopOverlay>
{
    public Transform        m_PackContainer;

    private const string    FPATH_CARD_CONTENT = "Prefabs/Card/SliderDisplay/SliderContentCardPack";

    /// <summary>
    /// Read once in Awake; later changes to onboarding status do not affect this instance.
    /// </summary>
    private bool            m_bTutorialEnabled;

    private GameObject      m_objOrigRookiePack;
    private GameObject      m_objDuplicateRookiePack;

    protected override void Awake()
    {
        base.Awake();

        m_objOrigRookiePack = null;
        m_objDuplicateRookiePack = null;

        m_bTutorialEnabled = !UserSettingsManager.Instance.IsOnboardingDone;

        LoadCardPackList();
    }

    private void OnEnable()
    {
        if (m_bTutorialEnabled)
        {
            // Subscribed only in tutorial mode, because the handlers use the duplicate and
            // original packs that exist only then. Unity runs Awake before OnEnable, so the flag
            // is already set here.
            CardsBoostsTutorialHelper.activatePulsingArrow += ActivatePulsingArrow;
            CardsBoostsTutorialHelper.deactivatePulsingArrow += DeactivatePulsingArrow;
        }
    }

    private void OnDisable()
    {
        if (m_bTutorialEnabled)
        {
            CardsBoostsTutorialHelper.activatePulsingArrow -= ActivatePulsingArrow;
            CardsBoostsTutorialHelper.deactivatePulsingArrow -= DeactivatePulsingArrow;
        }
    }

    public override void OnClickBack()
    {
        base.OnClickBack();

        if (ShopPortalOverlay.ShouldReturnToPortal())
        {
            BaseCanvas<ShopPortalOverlay>.Instance.Open();
        }
    }

    public override void OnClickShop()
    {
        base.OnClickShop();

        // Closes this overlay after the base shop handling.
        Close();
    }

    public void Open()
    {
        base.Open();

        if (Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.openShopCards))
        {
            MonoManager<CardsBoostsTutorialMngr>.Instance.OpenTutorialDetails();
        }
    }

    private void ActivatePulsingArrow()
    {
        // Swap out packages;
        m_objOrigRookiePack.SetActive(false);
        // Hides the real first pack and shows the duplicate in its place.
        m_objDuplicateRookiePack.SetActive(true);
    }

    private void DeactivatePulsingArrow()
    {
        // Swap out packages;
        m_objOrigRookiePack.SetActive(true);
        m_objDuplicateRookiePack.SetActive(false);
    }

    private void LoadCardPackList()
    {
        //Extra Rookie pack used only for pulsing arrow in Onboarding
        if (m_bTutorialEnabled == true)
        {
            // The duplicate is created before the loop, so it becomes the container's first child,
            // ahead of the real packs. It uses pack index 0 and is marked IsRewarded.
            m_objDuplicateRookiePack = Instantiate(Resources.Load(FPATH_CARD_CONTENT)) as GameObject;
            m_objDuplicateRookiePack.GetComponent<SliderContentCardPack>().CardPackIndex = 0;
            m_objDuplicateRookiePack.GetComponent<SliderContentCardPack>().IsRewarded = true;
            m_objDuplicateRookiePack.transform.SetParent(m_PackContainer);
            m_objDuplicateRookiePack.transform.localScale = Vector3.one;
        }

        for (int i = 0; i < Constants.PACK_COUNT; i++)
        {
            GameObject cardPackgameObj = Instantiate(Resources.Load(FPATH_CARD_CONTENT)) as GameObject;
            cardPackgameObj.GetComponent<SliderContentCardPack>().CardPackIndex = i;
            cardPackgameObj.transform.SetParent(m_PackContainer);
            cardPackgameObj.transform.localScale = Vector3.one;

            if (m_bTutorialEnabled == true)
            {
                if (i == 0)
                {
                    m_objOrigRookiePack = cardPackgameObj;
                    // The real pack 0 starts hidden while the duplicate is visible.
                    cardPackgameObj.SetActive(false);
                }
            }
        }

        if (m_bTutorialEnabled == true)
        {
            // Registers the duplicate's transform as the target for the ArrowRookiePack step.
            GetComponent<CardsBoostsTutorialHelper>().AddToDictionary(CardsBoostsTutorialSteps.ArrowRookiePack, m_objDuplicateRookiePack.transform);
        }
	}

    public Transform BuyPanelTransform()
    {
        // Looks up a child named PanelBuy and returns null when no such child exists.
        return transform.FindChild("PanelBuy");
    }
}
