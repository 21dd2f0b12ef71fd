/*
 * Shows one card from the card database at a chosen level and animates its level-progress bar.
 * UpdateContents, or SetCustomizeContent, NormalizedCardLevel and Lerp (which call it or repeat
 * it), load the card instance and info, set m_iCardLevel from m_eCardViewState, and redraw the
 * art, boost values, stars, rarity icon, description and progress bar. LerpProgressBar starts an
 * animation that Update drives frame by frame. When the animation finishes, the view state moves
 * one level up and the card is redrawn, so animations can step from a "down" state back toward the
 * current level. EquipCard and UnequipCardFromSlot change the slot assignment in the database and
 * save data, and both need a card instance that is already loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class CardView : MonoBehaviour
{
    /// <summary>
    /// Duration in seconds, used only by the time-based branch of Lerp.
    /// </summary>
    private const float timeTakenDuringLerp = 0.5f; //Setting the amount of time that it takes to move the card

    /// <summary>
    /// Chooses the level to show. Default shows the owned level, the LevelDown states show the
    /// level as if that many copies were removed, and Normalized shows level 1. Lerp subtracts one
    /// from the enum value, so for example TwoLevelDown (2) becomes OneLevelDown (1).
    /// </summary>
    public enum CardViewState
    {
        Default,
        OneLevelDown,
        TwoLevelDown,
        ThreeLevelDown,
        Normalized
    }

    #region Data
    [SerializeField]
    public int m_CardIndex;

    /// <summary>
    /// Card frame that expands depending on what is displayed.
    /// For ex. If we are checking a card in the collection we need to:
    /// Show description, Price, Recylcle value, Show Count owned,
    /// </summary>
    ///
    [SerializeField]
    private Transform m_iconFull;

    [SerializeField]
    private Transform m_DebugBg;
    [SerializeField]
    private Text m_txtDebugCoin;

    [SerializeField]
    private Transform m_starParent;

    [SerializeField]
    private Text m_txtCardName;

    [SerializeField]
    private GameObject m_objIconNew;

    [SerializeField]
    private GameObject m_objInfoButton;

    private card.CardInstance m_pCardInstance;
    private card.CardInfo m_pCardInfo;

    [SerializeField]
    private Image m_imgBarLevelProgress;
    [SerializeField]
    private Image m_imgBarLevelProgressPreview;

    private Transform m_levelStar1;
    private Transform m_levelStar2;
    private Transform m_levelStar3;

    [SerializeField]
    private Text m_PrimaryValue;
    [SerializeField]
    private Text m_SecondaryValue;

    /// <summary>
    /// Set by SetLevel before the other Initialize methods run; both the boost lookup key and the
    /// star display depend on it.
    /// </summary>
    private int m_iCardLevel;

    // Description Display
    private string m_strDesc;
    private string m_strDesc2;

    // For determining what to show
    private CardViewState m_eCardViewState;

    // Lerping Progressbar
    private bool m_bLerpProgressBar = false;
    /// <summary>
    /// Sets which pair of progress values Update animates between. At 0 no animation runs even
    /// while m_bLerpProgressBar is true.
    /// </summary>
    private int m_iCardAmountDown;
    private Color m_colorBlue = new Color(0.0f, 0.435f, 1.0f);
    private float m_timeStartedLerping;
    /// <summary>
    /// Field shared across frames by the rising branch of Lerp. It grows by Constants.LERP_DELTA
    /// each frame, so that animation depends on frame count, not elapsed time.
    /// </summary>
    float percentageComplete;

    #endregion

    #region MonoBehaviour Functions

    // Use this for initialization
    void Start()
    {
    }

    #endregion

    /// <summary>
    /// An index of zero or below counts as no card, and the method returns before touching any UI.
    /// SetLevel must run first because the stats and star display read m_iCardLevel.
    /// </summary>
    public void UpdateContents()
    {
        if (m_CardIndex <= 0)
        { return; }

        m_pCardInstance = card.Database.Instance().GetCard(m_CardIndex);
        m_pCardInfo = card.Database.Instance().GetCardInfo(m_CardIndex);

        SetLevel();
        InitializeBg();
        InitializeStatsDisplay();
        InitializeLevelIndicator();
        InitializeRankIndicator();
        InitializeDescription();
        InitializeLevelProgress();
    }

    public void SetCustomizeContent(CardViewState p_state)
    {
        m_eCardViewState = p_state;
        UpdateContents();
    }

    /// <summary>
    /// Does the same work as SetCustomizeContent(CardViewState.Normalized), except that the state
    /// is stored even when the index is zero or below.
    /// </summary>
    public void NormalizedCardLevel()
    {
        m_eCardViewState = CardViewState.Normalized;
        if (m_CardIndex <= 0)
        { return; }

        m_pCardInstance = card.Database.Instance().GetCard(m_CardIndex);
        m_pCardInfo = card.Database.Instance().GetCardInfo(m_CardIndex);

        SetLevel();
        InitializeBg();
        InitializeStatsDisplay();
        InitializeLevelIndicator();
        InitializeRankIndicator();
        InitializeDescription();
        InitializeLevelProgress();
    }

    #region Card Contents

    /// <summary>
    /// Sets the cards level
    /// </summary>
    private void SetLevel()
    {
        // Level 1 is the fallback for every case where the player does not own the card.
        m_iCardLevel = 1;//Normalized - All

        switch (m_eCardViewState)
        {
            case CardViewState.Default:
                if (CheckIfHasCard())
                {
                    m_iCardLevel = m_pCardInstance.GetLevel();
                }
                break;
            case CardViewState.Normalized:
                m_iCardLevel = 1;
                break;
            case CardViewState.OneLevelDown:
                if (CheckIfHasCard())
                {
                    m_iCardLevel = m_pCardInstance.GetLevelWithCardDown(1);
                }
                break;
            case CardViewState.TwoLevelDown:
                if (CheckIfHasCard())
                {
                    m_iCardLevel = m_pCardInstance.GetLevelWithCardDown(2);
                }
                break;
            case CardViewState.ThreeLevelDown:
                if (CheckIfHasCard())
                {
                    m_iCardLevel = m_pCardInstance.GetLevelWithCardDown(3);
                }
                break;
            default:
                break;
        }
    }

    private void InitializeBg()
    {
        Transform card_bg_art = this.gameObject.transform.FindChild("bg");
        card_bg_art.GetComponent<Image>().sprite = MonoManager<ImageRefMngr>.Instance.GetCard(m_pCardInfo.GetArt());

        // By this point m_pCardInfo has already been used on the line above.
        D.assert(m_pCardInfo != null, "UpdateContents CARD INFO IS NULL");
    }

    private void InitializeStatsDisplay()
    {

        m_PrimaryValue.text = string.Empty;
        m_SecondaryValue.text = string.Empty;

        List<float> fValues = new List<float>();

       
        // Loop in the boost types
		for( int i = 0; i < 6; ++i )
		{
            card.CardBoostInfo csBoost = null;

            // The key joins the boost type and the level as strings; for example, boost type 2 at
            // level 3 gives "23".
            string strKey = i.ToString() + m_iCardLevel.ToString();
            m_pCardInfo.GetBoostInfo().TryGetValue( strKey,out csBoost);
			
            // Missing keys leave csBoost null, so a card with only some boost types at this level
            // adds fewer values.
            if( csBoost != null )
			{
				fValues.Add(csBoost.GetEffectValue());
			}			
		}
        
        // With one value, the secondary text is hidden. With two, the larger one goes in the
        // primary text, and when the two are equal fValues[1] becomes primary. With zero or more
        // than two, both texts stay empty and the secondary text's visibility is unchanged.
        switch (fValues.Count)
        {
            case 1:
                {
                    m_PrimaryValue.text = ConvertAsAddPercentFormat(fValues[0]);

                    m_SecondaryValue.gameObject.SetActive(false);
                }
                break;
            case 2:
                {
                    m_SecondaryValue.gameObject.SetActive(true);

                    if (fValues[0] > fValues[1])
                    {
                        m_PrimaryValue.text = ConvertAsAddPercentFormat(fValues[0]);
                        m_SecondaryValue.text = ConvertAsAddPercentFormat(fValues[1]);
                    }
                    else
                    {
                        m_PrimaryValue.text = ConvertAsAddPercentFormat(fValues[1]);
                        m_SecondaryValue.text = ConvertAsAddPercentFormat(fValues[0]);
                    }

                    m_SecondaryValue.color = Color.red;
                }
                break;
            default:
                break;
        }

    }

    private void InitializeLevelProgress()
    {
        m_imgBarLevelProgress.fillAmount = 0;

        // A single owned copy leaves the bar empty, whatever the view state.
        if (m_pCardInstance.GetNumCopiesOwned() == 1)
        {
            return;
        }

        switch (m_eCardViewState)
        {
            case CardViewState.Default:
                {
                    m_imgBarLevelProgress.fillAmount = m_pCardInstance.GetProgressForNextLevel();
                }
                break;
            // Normalized leaves the fill at the 0 set above.
            case CardViewState.Normalized:
                {
                }
                break;
            case CardViewState.OneLevelDown:
                {
                    m_imgBarLevelProgress.fillAmount = m_pCardInstance.GetProgressForNextLevelWithCardDown(1);
                }
                break;
            case CardViewState.TwoLevelDown:
                {
                    m_imgBarLevelProgress.fillAmount = m_pCardInstance.GetProgressForNextLevelWithCardDown(2);
                }
                break;
            case CardViewState.ThreeLevelDown:
                {
                    m_imgBarLevelProgress.fillAmount = m_pCardInstance.GetProgressForNextLevelWithCardDown(3);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// While the flag is set, each frame animates from the progress with N copies removed to the
    /// progress with N-1 removed; N = 1 ends at the real current progress.
    /// </summary>
    void Update()
    {
        if (m_bLerpProgressBar)
        {
            switch (m_iCardAmountDown)
            {
                case 0:
                    break;
                case 1:
                    {
                        Lerp(m_pCardInstance.GetProgressForNextLevelWithCardDown(1), m_pCardInstance.GetProgressForNextLevel());
                    }
                    break;
                case 2:
                    {
                        Lerp(m_pCardInstance.GetProgressForNextLevelWithCardDown(2), m_pCardInstance.GetProgressForNextLevelWithCardDown(1));
                    }
                    break;
                case 3:
                    {
                        Lerp(m_pCardInstance.GetProgressForNextLevelWithCardDown(3), m_pCardInstance.GetProgressForNextLevelWithCardDown(2));
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// There are two paths. If the end value is larger, the fill eases with SmoothStep using the
    /// shared percentageComplete, and the state steps up a level only when WasPreviouslyLevelMax is
    /// set. Otherwise the bar fills from the start value to full over timeTakenDuringLerp seconds
    /// and then always steps up a level, which redraws the card at the new level.
    /// </summary>
    void Lerp(float p_fStartVal, float p_fEndVal)
    {
        if (m_bLerpProgressBar)
        {
            if (p_fEndVal > p_fStartVal)
            {
                percentageComplete += Constants.LERP_DELTA;

                m_imgBarLevelProgress.fillAmount = Mathf.Lerp(p_fStartVal, p_fEndVal, Utilities.SmoothStep01(percentageComplete));

                if (percentageComplete >= 1.0f)
                {
                    // Reset
                    percentageComplete = 0;
                    m_bLerpProgressBar = false;

                    if (m_pCardInstance.WasPreviouslyLevelMax)
                    {
                        // SetCustomizeContent calls UpdateContents, which resets the bar from the
                        // new state's progress value.
                        SetCustomizeContent((CardViewState)((int)m_eCardViewState - 1));
                    }
                }
            }
            else
            {
                float timeSinceStarted = Time.time - m_timeStartedLerping;
                // This local is separate from the field of the same name, so this path is timed by
                // Time.time since LerpProgressBar and does not change the field.
                float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
                m_imgBarLevelProgress.fillAmount = Mathf.Lerp(p_fStartVal, 1, percentageComplete);

                if (percentageComplete >= 1.0f)
                {
                    m_bLerpProgressBar = false;

                    SetCustomizeContent((CardViewState)((int)m_eCardViewState - 1));
                }
            }
        }
    }

    /// <summary>
    /// Star 1 is never toggled here. Level 2 also shows star 2, and level 3 or higher shows stars 2
    /// and 3 as well.
    /// </summary>
    private void InitializeLevelIndicator()
    {
        m_levelStar1 = m_starParent.FindChild("imgStar1");
        m_levelStar2 = m_starParent.FindChild("imgStar2");
        m_levelStar3 = m_starParent.FindChild("imgStar3");

        m_levelStar2.gameObject.SetActive(false);
        m_levelStar3.gameObject.SetActive(false);


        if (m_iCardLevel > 2)
        {
            m_levelStar2.gameObject.SetActive(true);
            m_levelStar3.gameObject.SetActive(true);
        }
        else if (m_iCardLevel > 1)
        {
            m_levelStar2.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each '|' in the description becomes a newline; for example, "Power|Speed" is stored as two
    /// lines.
    /// </summary>
    private void InitializeDescription()
    {
        string strValue = m_pCardInfo.GetDesc();

        // Replace any 
        Regex reg = new Regex(@"\|");
        strValue = reg.Replace(strValue, "\n");

        m_strDesc = strValue;

    }

    private void InitializeRankIndicator()
    {
        Transform tRarityIcon = (transform.FindChild("bg").FindChild("misc").FindChild("IconRarity").FindChild("IconRarity"));
        // The rarity type ID indexes CARD_RANK_ICON for the sprite, then the outer IconRarity
        // object is hidden.
        tRarityIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Icons/RarityIndicator/" + Constants.CARD_RANK_ICON[m_pCardInfo.GetRarityTypeID()]);
        // Hide
        transform.FindChild("bg").FindChild("misc").FindChild("IconRarity").gameObject.SetActive(false);
    }

	/// <summary>
	/// Reloads the card info itself, so it works without UpdateContents having run. A null color
	/// falls back to m_colorBlue.
	/// </summary>
	public void SetNameActive(bool p_bActive, Color? p_colorTxt = null)
	{
		m_txtCardName.gameObject.SetActive( p_bActive);
		m_pCardInfo = card.Database.Instance().GetCardInfo(m_CardIndex);
		m_txtCardName.text = m_pCardInfo.GetName();
        m_txtCardName.color = p_colorTxt ?? m_colorBlue;
		
	}

    /// <summary>
    /// The lookup runs only when no reference was assigned in the inspector; after that the found
    /// object is reused.
    /// </summary>
    public void SetInfoButtonActive( bool p_bActive )
    {
        if (m_objInfoButton == null)
        { 
            m_objInfoButton = transform.FindChild("bg").FindChild("misc").FindChild("BtnShowInfo").gameObject;
        }

        m_objInfoButton.SetActive(p_bActive);
    }

    public void SetIconNewActive( bool p_bActive )
    {
        if (m_objIconNew == null)
		{
			m_objIconNew = transform.FindChild("IconNew").gameObject;
		}

        m_objIconNew.SetActive( p_bActive );
    }

	/// <summary>
	/// Reads the coin value through m_pCardInfo, so UpdateContents or SetNameActive must have
	/// loaded it first.
	/// </summary>
	public void SetConvertToMoneyActive( bool p_bActive )
	{
		m_DebugBg.gameObject.SetActive( p_bActive );
		m_txtDebugCoin.text =  m_pCardInfo.GetRarityInfo().GetCoinValue().ToString();
		m_txtDebugCoin.gameObject.SetActive( p_bActive );
	}


    #endregion


    #region Misc

    /// <summary>
    /// Function to check if the player has the card in their inventory already.
    /// </summary>
    /// <returns></returns>
    private bool CheckIfHasCard()
    {
        bool bCheck = false;

        if (card.Database.Instance().GetCards().ContainsKey(m_CardIndex))
        {
            bCheck = true;
        }
        return bCheck;
    }

    #endregion

    /// <summary>
    /// Only positive values get a plus sign: 0.15 gives "+15%", -0.1 gives "-10%", and 0 gives
    /// "0%".
    /// </summary>
    private string ConvertAsAddPercentFormat(float p_value)
    {
        if (p_value > 0)
        {
            return "+" + (p_value * 100.0f).ToString("G7") + "%";
        }

        return (p_value * 100.0f).ToString("G7") + "%";
    }

    private string GetFormattedString(string p_str)
    {
        string strValue = p_str;

        // Replace any 
        Regex reg = new Regex(@"\|");
        strValue = reg.Replace(strValue, "\n");

        return strValue;
    }

    public void AddLayoutComponent()
    {
        gameObject.AddComponent<LayoutElement>();
        gameObject.GetComponent<LayoutElement>().minWidth = 400.0f;
        gameObject.GetComponent<LayoutElement>().minHeight = 1080.0f;
    }

    public void ShowInfo()
    {
        BaseCanvas<CardBackInfoOverlay>.Instance.Open(m_CardIndex);
    }

    public void ShowFullPrompt()
    {
        BaseCanvas<PromptOverlay>.Instance.Open("Card maxxed!", "You already possess the Optimum version of this card. This card will now be converted into coins for you to use.");
    }

    #region cards with boostviews - for editing the cards a player have on their boostviews
    public void ConfirmEquipCard()
    {
        EquipCard();
    }

    /// <summary>
    /// Clears the target slot in both the database and the save manager first, then assigns this
    /// card to the slot, records the card's number for that slot, refreshes the overlays, and
    /// saves. m_pCardInstance must have been loaded by UpdateContents.
    /// </summary>
    public void EquipCard()
    {
        /// Remove the old one
        card.Database.Instance().UnequipCard(CardsAndBoostsOverlay.CardSlotIndex);
        SaveMngr.Instance.UnequipCard(CardsAndBoostsOverlay.CardSlotIndex);

        /// Put in the new one
        m_pCardInstance.SetEquip(CardsAndBoostsOverlay.CardSlotIndex);
		int i_slot = CardsAndBoostsOverlay.CardSlotIndex;
		int i_index = m_pCardInstance.GetCardInfo().GetNumber();
        SaveMngr.Instance.EquipCard(i_slot, i_index);

        /// Update Boost Bar
        BaseCanvas<CardsAndBoostsOverlay>.Instance.UpdateBars();
        SfxMngr.PlaySfxUI(SfxUiType.CardEquip);
        BaseCanvas<CardCollectionOverlay>.Instance.CallbackButton();
		BaseCanvas<CardsAndBoostsOverlay>.Instance.UpdateDisplayCards();
		SaveMngr.Instance.SavePlayerData();
	}

    public void UnequipCardFromSlot()
    { 
        // Remove the card in the collection variable
        m_pCardInstance.SetEquip(-1);

        // Save Index -1 for equip in slot 
		SaveMngr.Instance.SavePlayerData();
	}

    #endregion


    /// <summary>
    /// This overload does not change m_iCardAmountDown. The value from an earlier call is used, and
    /// if it is 0 no animation runs.
    /// </summary>
    public void LerpProgressBar()
    {
        m_imgBarLevelProgress.fillAmount = 0;
        m_bLerpProgressBar = true;
        m_timeStartedLerping = Time.time;
    }

    /// <summary>
    /// Emptying the bar and recording Time.time here give the time-based path of Lerp its start
    /// point.
    /// </summary>
    public void LerpProgressBar(int p_iCardAmountDown)
    {
        m_imgBarLevelProgress.fillAmount = 0;
        m_bLerpProgressBar = true;
        m_timeStartedLerping = Time.time;
        m_iCardAmountDown = p_iCardAmountDown;
    }
}
