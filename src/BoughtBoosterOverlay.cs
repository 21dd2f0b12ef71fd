/*
 * Shows a just-bought boost and its amount, and lets the player equip it. Equipping closes this
 * overlay and the boost selection overlay, then refreshes the cards-and-boosts bars.
 */
using UnityEngine;

public class BoughtBoosterOverlay : BaseAnimatedOverlay<BoughtBoosterOverlay>
{
    [SerializeField] BoostView m_boostView = null;
    [SerializeField] UnityEngine.UI.Text m_txtAmount = null;

    int m_iBoostIdx;
    boost.BoostInfo m_boostInfo;

    public void OpenWithBoostIndex(int p_iBoostIdx, int p_iAmount)
    {
        // Opens before filling the view, so the object is active when the boost view updates.
        Open();

        m_iBoostIdx = p_iBoostIdx;
        m_boostView.m_BoosterIndex = p_iBoostIdx;
        m_boostView.UpdateUI();

        m_boostInfo = m_boostView.m_pBoostInfo;

        m_txtAmount.text = p_iAmount.ToString();
    }

    public void EquipBoughtBoost()
    {
        Close();
        // Equips by the index stored in OpenWithBoostIndex.
        boost.Database.Instance().EquipBoost(m_iBoostIdx);
        BaseCanvas<SelectBoostsOverlay>.Instance.OnClickBack();
        BaseCanvas<CardsAndBoostsOverlay>.Instance.UpdateBars();
        SfxMngr.PlaySfxUI(SfxUiType.CardEquip);
    }

    protected override void CheckDeviceBackButton()
    {
        if (ShouldTriggerBackButton(false))
        {
            // The back button only closes the overlay, without equipping the boost.
            Close();
        }
    }
}
