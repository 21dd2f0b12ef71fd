/*
 * Shows the equipped cards and boost, plus the summed bonus percentages, during play. It rebuilds
 * them on restart and hides or shows them through Animator triggers as the game state changes.
 * While enabled, it listens to InGameEventListener.updateGameState. Each rebuild destroys the card
 * and booster objects it made before and instantiates new view prefabs under m_container, keeping
 * them in m_cards. The equip slot read from the card database picks the x position of each card.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using boost;
using card;

public class EquippedCardCanvas : BaseCanvas<EquippedCardCanvas>
{
    [SerializeField] private Transform m_container;
    [SerializeField] private Text m_txtPower;
    [SerializeField] private Text m_txtAccuracy;
    [SerializeField] private Text m_txtScore;
    [SerializeField] private Text m_txtCoin;
    [SerializeField] private Transform m_tCounter;
    [SerializeField] private Text m_txtCounter;

    /// <summary>
    /// The x positions for equip slots 0, 1 and 2. A card's GetEquip value indexes this array, so
    /// it must be between 0 and 2.
    /// </summary>
    private float[] CardPosX = new float[] {-750,-553,-356};
    /// <summary>
    /// Tracks every view object instantiated for the current display, so ClearOverlayContents can
    /// destroy them before the next rebuild.
    /// </summary>
    private List<GameObject> m_cards = new List<GameObject>();

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps the static event from calling a
    /// disabled or destroyed canvas.
    /// </summary>
    void OnEnable()
    {
        InGameEventListener.updateGameState += UpdateGameState;
    }

    void OnDisable()
    {
        InGameEventListener.updateGameState -= UpdateGameState;
    }

    protected override void Awake()
    {
        base.Awake();
        m_container.gameObject.SetActive(false);
    }

    public void UpdateDisplays()
    {
        UpdateCardAndBoostsDisplay();
    }

    /// <summary>
    /// All three triggers are reset first, so one left over from an earlier state cannot fire
    /// later. With nothing equipped, the container is hidden and no trigger is set.
    /// </summary>
    private void UpdateGameState(int p_gameState)
    {
        gameObject.GetComponent<Animator>().ResetTrigger("TriggerStart");
        gameObject.GetComponent<Animator>().ResetTrigger("TriggerShow");
        gameObject.GetComponent<Animator>().ResetTrigger("TriggerHide");
        if(!HasEquippedCardOrBoost())
        {
           m_container.gameObject.SetActive(false);
           return;
        }
        GameState newState = (GameState)p_gameState;
        if(newState == GameState.PitchedBall)
        {
            gameObject.GetComponent<Animator>().SetTrigger("TriggerHide");
        }
        else if(newState == GameState.Restart)
        {
            // On restart, the display is rebuilt and an analytics event is sent for the equipped
            // boost and for each equipped card, skipping cards whose equip slot is −1.
            UpdateCardAndBoostsDisplay();
            if(boost.Database.Instance().IsBoostEquipped())
            {
                BoostInfo info = boost.Database.Instance().GetCurrentEquippedBoost();
                Analytics.BoostEquip(info.m_iNumber,info.m_strName);
            }

            foreach(var pair in card.Database.Instance().GetCards())
            {
                if(pair.Value.GetEquip() == -1)
                    continue;

                Analytics.CardEquip(pair.Value.GetCardInfo().GetNumber(),pair.Value.GetCardInfo().GetName() + " - " + pair.Value.GetCardInfo().GetRarityInfo().GetName());
            }
        }
        else if (newState == GameState.StandbyPlay)
        {
            gameObject.GetComponent<Animator>().SetTrigger("TriggerShow");
        }
    }

    /// <summary>
    /// The old views are destroyed before new ones are added, so repeated restarts do not stack
    /// copies. Making the counter the last sibling draws it above the views just added. The bonus
    /// getters return fractions, so 0.256 becomes 25.6, rounds to 26 and shows as "26%". SetColor
    /// gets the same values scaled by 100 but not rounded.
    /// </summary>
    private void UpdateCardAndBoostsDisplay()
    {
        ClearOverlayContents();
        UpdateDisplayCards();
        // Draw Booster
        UpdateDisplayBooster();

        if(m_tCounter != null)
            m_tCounter.SetAsLastSibling();

        // Update score
        if(m_txtPower != null)
            m_txtPower.text = Mathf.RoundToInt(BonusManager.Instance.GetBonusPowerAsPercent()*100).ToString() + "%";
        if(m_txtAccuracy != null)
            m_txtAccuracy.text = Mathf.RoundToInt(BonusManager.Instance.GetBonusContactAsPercent()*100).ToString() + "%";
        if(m_txtScore != null)
            m_txtScore.text = Mathf.RoundToInt(BonusManager.Instance.GetBonusScoreAsPercent()*100).ToString() + "%";
        if (m_txtCoin != null)
            m_txtCoin.text = Mathf.RoundToInt(BonusManager.Instance.GetBonusCoinsAsPercent()*100).ToString() + "%";

        Utilities.SetColor(m_txtPower,BonusManager.Instance.GetBonusPowerAsPercent() * 100);
        Utilities.SetColor(m_txtAccuracy,BonusManager.Instance.GetBonusContactAsPercent() * 100);
        Utilities.SetColor(m_txtScore,BonusManager.Instance.GetBonusScoreAsPercent() * 100);
        Utilities.SetColor(m_txtCoin,BonusManager.Instance.GetBonusCoinsAsPercent() * 100);

        gameObject.GetComponent<Animator>().SetTrigger("TriggerStart");
    }

    /// <summary>
    /// The booster sits at a fixed position at half scale, and its counter shows how many of that
    /// boost are owned. With no boost equipped, the counter is hidden.
    /// </summary>
    private void UpdateDisplayBooster()
    {
        if(boost.Database.Instance().IsBoostEquipped())
        {
            BoostInfo info = boost.Database.Instance().GetCurrentEquippedBoost();

            GameObject booster = Instantiate(Resources.Load("Prefabs/Card/BoostView")) as GameObject;
            booster.GetComponent<BoostView>().m_BoosterIndex = info.m_iNumber;
            booster.GetComponent<BoostView>().SetBtnInfoActive(false);
            booster.transform.SetParent(m_container);
            booster.transform.localPosition = new Vector2(-150,199);
            booster.transform.localScale = Vector3.one * 0.5f;
            m_cards.Add(booster);
            m_tCounter.gameObject.SetActive(true);
            if(m_txtCounter != null) m_txtCounter.text = info.m_uiNumOwned.ToString();
        }
        else m_tCounter.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every card whose equip value is not −1 gets a view at the slot's x position from CardPosX,
    /// at half scale.
    /// </summary>
    private void UpdateDisplayCards()
    {
        Dictionary<int,CardInstance> cardInstanceDict = card.Database.Instance().GetCards();

        foreach(var pair in cardInstanceDict)
        {
            if(pair.Value.GetEquip() == -1)
                continue;

            GameObject card = Instantiate(Resources.Load("Prefabs/Card/CardView")) as GameObject;
            card.GetComponent<CardView>().m_CardIndex = pair.Value.GetCardInfo().GetNumber();
            card.GetComponent<CardView>().UpdateContents();
            card.GetComponent<CardView>().SetInfoButtonActive(false);
            card.transform.SetParent(m_container);
            card.transform.localPosition = new Vector3(CardPosX[pair.Value.GetEquip()],182,0);
            card.transform.localScale = Vector3.one * 0.5f;
            m_cards.Add(card);
        }
    }

    /// <summary>
    /// A boost counts as equipped first. Otherwise any card with an equip slot of 0 or more counts.
    /// </summary>
    private bool HasEquippedCardOrBoost()
    {
        if(boost.Database.Instance().IsBoostEquipped())
            return true;
        Dictionary<int,CardInstance> cardInstanceDict = card.Database.Instance().GetCards();

        foreach(var pair in cardInstanceDict)
        {
            if(pair.Value.GetEquip() >= 0)
                return true;
        }
        return false;
    }

    private void ClearOverlayContents()
    {
        foreach(GameObject card in m_cards)
        {
            Destroy(card);
        }
        m_cards.Clear();
    }

}
