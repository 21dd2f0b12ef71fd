/*
 * Shows the back of a card: its name, description, a highlight on the row for its current level,
 * and one or two columns of percentage bonuses for each level. The bonuses come from the card's
 * boost table, read for every level and six slots, and the overlay opens only after all text is
 * filled in.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using card;

public class CardBackInfoOverlay : BaseAnimatedOverlay<CardBackInfoOverlay>
{
    private int m_iCardIndex;
    private card.CardInfo m_pCardInfo;

    [SerializeField] Text m_txtCardName = null;
    [SerializeField] Text m_txtInfo = null;
    [SerializeField] Text m_txtDesc1 = null;
    [SerializeField] Text m_txtDesc2 = null;
    [SerializeField] GameObject m_descDivider = null;
    [SerializeField] CardView m_cardView = null;
    [SerializeField] RectTransform m_highlight = null;
    [SerializeField] List<RectTransform> m_hightLightPositions = new List<RectTransform>();

    public void Open(int p_iCardIndex)
    {
        m_iCardIndex = p_iCardIndex;

        m_pCardInfo = card.Database.Instance().GetCardInfo(m_iCardIndex);

        m_cardView.m_CardIndex = m_iCardIndex;
        m_cardView.UpdateContents();

        List<float>     lCardStats      = new List<float>();
        List<string>    lCardStatNames  = new List<string>();

        int iFirstLevel = 1;

        m_txtCardName.text = m_pCardInfo.GetName();

        card.CardInstance pCardInst = card.Database.Instance().GetCard(m_iCardIndex);

        Vector2 newPos = m_highlight.anchoredPosition;
        // Row index is level minus 1, so level 1 uses the first position. The level must be within
        // the list.
        newPos.y = m_hightLightPositions[pCardInst.GetLevel() - 1].anchoredPosition.y;
        m_highlight.anchoredPosition = newPos;


        for (int i = iFirstLevel; i <= card.Database.Instance().GetMaxLevel(); ++i)
        {
            for (int t = 0; t < 6; ++t)
            {
                CardBoostInfo pItemInfo = null;
                // The key is the slot digit followed by the level, so slot 0 at level 3 gives "03"
                // and slot 1 at level 12 gives "112". Missing keys are skipped.
                string cardBoost = t.ToString() + i.ToString();
                m_pCardInfo.GetBoostInfo().TryGetValue(cardBoost, out pItemInfo);

                if (pItemInfo != null)
                {
                    lCardStats.Add(pItemInfo.GetEffectValue());
                    lCardStatNames.Add(pItemInfo.GetName());
                }
            }
        }

        // With more than three stats, the values are treated as alternating pairs. Even indexes
        // form a column headed by the first name, odd indexes one headed by the second.
        if(lCardStats.Count > 3)
        {
            //Sanity Check [Dec. 16]

            string descPowerUpgrade = Utilities.UppercaseFirst(lCardStatNames[0]) + "\n";
            string descSpeedUpgrade = Utilities.UppercaseFirst(lCardStatNames[1]) + "\n";

            D.assert(lCardStats.Count % 2 == 0, "\"lCardStats.Count\" should be even.");
            for (int i = 0; i < lCardStats.Count; i += 2)
            {
                descPowerUpgrade += "\n" + ConvertAsAddPercentFormat(lCardStats[i + 0]);
                descSpeedUpgrade += "\n" + ConvertAsAddPercentFormat(lCardStats[i + 1]);
            } 

            // The column whose first value is larger goes in the first slot. For example, stats
            // 0.1, 0.05, 0.2, 0.1 put "+10%", "+20%" first.
            if(lCardStats[0] > lCardStats[1])
            {
                m_txtDesc1.text = descPowerUpgrade;
                m_txtDesc2.text = descSpeedUpgrade;
            }
            else
            {
                m_txtDesc1.text = descSpeedUpgrade;
                m_txtDesc2.text = descPowerUpgrade;
            }

            m_txtDesc2.gameObject.SetActive(true);
            m_descDivider.SetActive(true);
        }
        else
        {
            // The single-column layout needs at least one stat for its heading. All values are
            // listed under the first name.
            string Description = Utilities.UppercaseFirst(lCardStatNames[0]) + "\n";

            for (int i = 0; i < lCardStats.Count; ++i)
                Description += "\n" + ConvertAsAddPercentFormat(lCardStats[i]);

            m_txtDesc1.text = Description;

            m_txtDesc2.gameObject.SetActive(false);
            m_descDivider.SetActive(false);
        }

        m_txtInfo.text = m_pCardInfo.GetDesc();

        Open();
    }

    /// <summary>
    /// Ignores the requested order and always uses 302.
    /// </summary>
    public override void SetSortingOrder(int p_order) { base.SetSortingOrder(302); }

    private string ConvertAsAddPercentFormat(float p_value)
    {
        // Scales by 100, keeps up to seven significant digits and adds "+" only for positive
        // values. For example, 0.15 gives "+15%", -0.05 gives "-5%" and 0 gives "0%".
        if (p_value > 0.0f) return "+" + (p_value * 100).ToString("G7") + "%";
        else                return (p_value * 100).ToString("G7") + "%";
    }

    /// <summary>
    /// The back button only closes the overlay.
    /// </summary>
    protected override void CheckDeviceBackButton() { if (ShouldTriggerBackButton(false)) Close(); }
}
