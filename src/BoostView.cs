/*
 * Shows one booster in a UI card. Start calls UpdateUI, which looks up the booster by
 * m_BoosterIndex, finds the named child objects, and fills in the bonus text, art sprite and
 * rarity icon. The other public methods show or hide children under bg/Misc, open a prompt with
 * the booster description, or add a layout element. ShowInfo reads m_pBoostInfo, so UpdateUI must
 * have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using boost;
using System.Collections.Generic;

public class BoostView : MonoBehaviour
{
    #region Boost Data
    /// <summary>
    /// UpdateUI replaces this on every call, so any value set in the inspector is overwritten by
    /// the database lookup.
    /// </summary>
    public boost.BoostInfo m_pBoostInfo;

    /// <summary>
    /// A unique Index to tell boost which booster to show
    /// </summary>
    public int m_BoosterIndex;

    public bool m_bShowInfoButton;

    protected Transform m_DisplayImage;
    protected Text m_PrimaryValue;
    protected Text m_SecondaryValue;

    #endregion

    // Use this for initialization
    void Start()
    {
        UpdateUI();
    }

    #region Non Monobehavior
    public void UpdateUI()
    {
        // Everything is looked up again on each call, so changing m_BoosterIndex and calling
        // UpdateUI again redraws the view for the new booster.
        m_pBoostInfo = Database.Instance().GetBoostInfo(m_BoosterIndex);
        m_DisplayImage = this.gameObject.transform.FindChild("bg");
        m_PrimaryValue = this.gameObject.transform.FindChild("PrimaryValue").GetComponent<Text>();
        m_SecondaryValue = this.gameObject.transform.FindChild("SecondaryValue").GetComponent<Text>();

        m_PrimaryValue.text = string.Empty;
        m_SecondaryValue.text = string.Empty;

        // Only positive bonuses are collected, in this fixed order: power, contact, coins, score,
        // score ball, gold ball.
        List<float> fValues = new List<float>();
        if (m_pBoostInfo.m_fBonusPower > 0.0f)
        {
            fValues.Add(m_pBoostInfo.m_fBonusPower);
        }

        if (m_pBoostInfo.m_fBonusContact > 0.0f)
        {
            fValues.Add(m_pBoostInfo.m_fBonusContact);
        }

        if (m_pBoostInfo.m_fBonusCoins > 0.0f)
        {
            fValues.Add(m_pBoostInfo.m_fBonusCoins);
        }

        if (m_pBoostInfo.m_fBonusScore > 0.0f)
        {
            fValues.Add(m_pBoostInfo.m_fBonusScore);
        }

        if (m_pBoostInfo.m_fBonusScoreBall > 0.0f)
        {
            fValues.Add(m_pBoostInfo.m_fBonusScoreBall);
        }

        if (m_pBoostInfo.m_fBonusGoldBall > 0.0f)
        {
            fValues.Add(m_pBoostInfo.m_fBonusGoldBall);
        }

        // With one bonus it goes in the primary text. With two, the earlier one in collection
        // order goes in the secondary text and the later one in the primary. For zero or more than
        // two, both texts stay empty.
        switch (fValues.Count)
        {
            case 1:
                {
                    m_PrimaryValue.text = ConvertAsAddPercentFormat(fValues[0]);
                }
                break;
            case 2:
                {
                    m_SecondaryValue.text = ConvertAsAddPercentFormat(fValues[0]);
                    m_PrimaryValue.text = ConvertAsAddPercentFormat(fValues[1]);
                }
                break;
            default:
                break;
        }

        m_DisplayImage.GetComponent<Image>().sprite = MonoManager<ImageRefMngr>.Instance.GetBooster(m_pBoostInfo.m_strArt);
        SetRankIndicator();
    }

    private void SetRankIndicator()
    {
        // The sprite goes on the inner IconRarity, which is then hidden; SetRankIndicatorActive
        // toggles the outer IconRarity instead.
        Transform tRarityIcon = (transform.FindChild("bg").FindChild("Misc").FindChild("IconRarity").FindChild("IconRarity"));

        // The rarity enum's integer value indexes CARD_RANK_ICON to pick the sprite name under
        // Resources.
        tRarityIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Icons/RarityIndicator/" + Constants.CARD_RANK_ICON[(int)m_pBoostInfo.m_eRarity]);
        tRarityIcon.gameObject.SetActive(false);
    }

    public void SetRankIndicatorActive( bool p_bActive )
    {
        Transform tRarityIcon = (transform.FindChild("bg").FindChild("Misc").FindChild("IconRarity"));

        tRarityIcon.gameObject.SetActive( p_bActive );
    }

    public void SetBtnInfoActive( bool p_bActive )
    {
        Transform tBtnInfo = (transform.FindChild("bg").FindChild("Misc").FindChild("BtnShowInfo"));

        tBtnInfo.gameObject.SetActive( p_bActive );
    }

    public void ShowInfo ()
    {
        BaseCanvas<PromptOverlay>.Instance.Open( "Info", m_pBoostInfo.m_strDesc, null);
    }

    private string ConvertAsAddPercentFormat(float p_value)
    {
        // Bonuses are stored as fractions, so 0.15 is shown as "+15%".
        return "+" + (p_value * 100.0f).ToString("G7") + "%";
    }

    public void AddLayoutComponent()
    {
        // AddComponent adds a new LayoutElement on every call, and the GetComponent calls below
        // then set the minimum size on the first one they find.
        gameObject.AddComponent<LayoutElement>();
        gameObject.GetComponent<LayoutElement>().minWidth = 400.0f;
        gameObject.GetComponent<LayoutElement>().minHeight = 1080.0f;
    }

    public void SetToCenter()
    {
    }

    #endregion
}
