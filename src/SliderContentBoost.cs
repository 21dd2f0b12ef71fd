/*
 * Drives one boost entry in the boost shop. Start loads the boost's info by m_BoosterIndex, adds a
 * BoostView child whose click runs ConfirmEquipCard, and shows the owned count. ConfirmEquipCard
 * equips the boost if it is already equipped or owned, and otherwise goes to ShowPanelBuy. In the
 * tutorial step, ShowPanelBuy buys one copy, equips it and advances the tutorial. Outside
 * onboarding, it opens the purchase overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SliderContentBoost : MonoBehaviour
{
    boost.BoostInfo m_pBoostInfo;

    [SerializeField]
    public int m_BoosterIndex;

    [SerializeField]
    public Transform m_BtnBuy;

    [SerializeField]
    public Transform m_PanelBuy;

    [SerializeField]
    public Text m_txtNumOwned;

    void Start()
    {
        m_pBoostInfo = boost.Database.Instance().GetBoostInfo(m_BoosterIndex);

        // INSTANTIATE AND CONNECT THE PARENT
        GameObject toCreate = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Card/BoostView")) as GameObject;
        // The view gets the same boost index. Placing it as the first sibling means the entry's
        // other children draw over it.
        toCreate.GetComponent<BoostView>().m_BoosterIndex = m_BoosterIndex;
        toCreate.transform.SetParent(this.transform);
        toCreate.transform.SetAsFirstSibling();

        RectTransform rTransform = toCreate.GetComponent<RectTransform>();

        // Anchored at the bottom centre with zero offset and unit scale, whatever the prefab's own
        // layout is.
        rTransform.anchorMin = new Vector2( 0.5f, 0f );
        rTransform.anchorMax = new Vector2( 0.5f, 0f );
        rTransform.localScale = Vector3.one;
        rTransform.anchoredPosition = Vector2.zero;

        toCreate.transform.GetComponent<Button>().onClick.AddListener(delegate(){ConfirmEquipCard();});


        UpdateCounter();
    }

    public void UpdateCounter()
    {
        // Read here too: the onboarding hides boost 1's entry before its Start, and still counts it.
        m_pBoostInfo = boost.Database.Instance().GetBoostInfo(m_BoosterIndex);
        // The badge is hidden first, so a count of zero leaves it hidden.
        m_txtNumOwned.transform.parent.gameObject.SetActive(false);

        if (m_pBoostInfo.m_uiNumOwned > 0){
            m_txtNumOwned.text  = m_pBoostInfo.m_uiNumOwned.ToString();
            m_txtNumOwned.transform.parent.gameObject.SetActive(true);
        }
    }

    public void ShowInfo(){
        // Send Information to the prompt panel
        BaseCanvas<PromptOverlay>.Instance.Open("Info", m_pBoostInfo.m_strDesc, null);
    }

    public void ShowPanelBuy(){
        // The tutorial path buys and equips one copy directly instead of opening the purchase
        // overlay.
        if (Utilities.IsPreGameTutAvailable((int)CardsBoostsTutorialSteps.ArrowHeavyHitter))
        {
            NonMonoManager<PlayerDataMngr>.Instance.DeductPlayerBucks(1);
            boost.Database.Instance().AddAnotherCopy(m_pBoostInfo.m_iNumber,1);

            // The list index m_iNumber - 1 relies on BoostInstances keeping boost n at index n-1.
            BoostShopManager.instanceShopManager.GetComponent<BoostShopManager>().BoostInstances[m_pBoostInfo.m_iNumber - 1].GetComponent<SliderContentBoost>().UpdateCounter();

            boost.Database.Instance().EquipBoost(m_pBoostInfo.m_iNumber);
            BaseCanvas<SelectBoostsOverlay>.Instance.OnClickBack();
            BaseCanvas<CardsAndBoostsOverlay>.Instance.UpdateBars();

            CardsBoostsTutorialSteps curStep = MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep;
            BaseCanvas<SelectBoostsOverlay>.Instance.GetComponent<CardsBoostsTutorialHelper>().DeactivatePulsingArrowPanel(curStep);
            // The arrow is deactivated for the current step before the step number is advanced.
            MonoManager<CardsBoostsTutorialMngr>.Instance.CurrentStep++;
            MonoManager<CardsBoostsTutorialMngr>.Instance.NextDetails(0 /* no delay */);
        }
        else
        {
            // During onboarding, outside the tutorial step, tapping an unowned boost does nothing.
            if(!UserSettingsManager.Instance.IsOnboardingDone){
                return;
            }
            BaseCanvas<PurchaseBoosterOverlay>.Instance.OpenPurchaseByBoostIndex(m_pBoostInfo.m_iNumber);
        }
    }

    string ConvertAsAddPercentFormat(float p_value){
        return "+" + (p_value * 100f).ToString("G7") + "%";
    }

    /// <summary>
    /// Runs from the BoostView click. Opening from the shop portal turns it into a no-op before any
    /// analytics call.
    /// </summary>
    public void ConfirmEquipCard()
    {
        // DISABLE THE GUI IF OPENED FROM SHOP
        if (BaseCanvas<SelectBoostsOverlay>.Instance.OpenedFromShopPortal()){        
            return;
        }

        Analytics.BoostSelect(m_BoosterIndex, m_pBoostInfo.m_strName);

        // CHECK IF THE PLAYER IS PURCHASED SAME CARD AGAIN
        if (null != boost.Database.Instance().GetCurrentEquippedBoost() && 
            boost.Database.Instance().GetCurrentEquippedBoost().m_iNumber == m_pBoostInfo.m_iNumber){
            EquipBoost();
        }
        else if (m_pBoostInfo.m_uiNumOwned > 0){
            EquipBoost();
        }
        else{
            ShowPanelBuy();
        }
    }

    public void EquipBoost()
    {
        // Uses m_BoosterIndex, while the tutorial path equips by m_pBoostInfo.m_iNumber.
        boost.Database.Instance().EquipBoost(m_BoosterIndex);
        BaseCanvas<SelectBoostsOverlay>.Instance.OnClickBack();
        BaseCanvas<CardsAndBoostsOverlay>.Instance.UpdateBars();
        // Play SFX
        SfxMngr.PlaySfxUI( SfxUiType.CardEquip );
    }
}
