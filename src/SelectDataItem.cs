/*
 * One side of the cloud save conflict choice, showing a save's date, stage, and card, coin and
 * buck counts. Clicking Use reports this item's inspector-set type (Local by default) to the
 * CloudConflictOverlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectDataItem : MonoBehaviour
{
    [SerializeField]
    private Text m_txtDate = null;

    [SerializeField]
    private Text m_txtStage = null;

    [SerializeField]
    private Text m_txtCards = null;

    [SerializeField]
    private Text m_txtCoins = null;

    [SerializeField]
    private Text m_txtBucks = null;

    [SerializeField]
    private CloudConflictOverlay.SelectDataType m_type = CloudConflictOverlay.SelectDataType.Local;

    public void SetContent(string p_date, string p_stage, int p_cardCount, int p_coinCount, int p_buckCount)
    {
        m_txtDate.text = p_date;
        m_txtStage.text = p_stage;
        // Shows the card count against the total, so 12 becomes "12 / " followed by
        // Constants.CARD_COUNT.
        m_txtCards.text = p_cardCount + " / " + Constants.CARD_COUNT;
        m_txtCoins.text = p_coinCount.ToString("n0");
        m_txtBucks.text = p_buckCount.ToString("n0");
    }

    public void OnClickUse()
    {
        BaseCanvas<CloudConflictOverlay>.Instance.SelectData(m_type);
    }
}
