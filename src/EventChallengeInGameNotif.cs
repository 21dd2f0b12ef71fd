/*
 * Fills the in-game event-challenge notice from the database's weekly challenge. It puts the
 * target value into the description text and shows the progress as complete. It shows only the
 * rewards that are above zero, then reports the completion to analytics using the final
 * description text.
 */
using UnityEngine;
using UnityEngine.UI;
using challenge;

public class EventChallengeInGameNotif : MonoBehaviour 
{
    // Text
    [SerializeField] private Text           m_txtDesc;
    [SerializeField] private Text           m_txtRewardCoins;
    [SerializeField] private Text           m_txtRewardBucks;
    [SerializeField] private Text           m_txtProgress;          // Single Values like "1/1" or "0/100"

    public void UpdateDisplay()
    {
        // Fetch event challenge
        WeeklyChallengeData pWeekly = Database.Instance().GetWeeklyChallenge();
        int iCoins = pWeekly.iCoins;
        int iBucks = pWeekly.iBucks;

        // Setup info
        m_txtDesc.text          = QuickTool.ReplaceString(pWeekly.strDescription, "%d", pWeekly.iTargetValue.ToString());
        // Uses the target on both sides, e.g. a target of 100 gives "100/100", whatever the
        // current value is.
        m_txtProgress.text      = pWeekly.iTargetValue + "/" + pWeekly.iTargetValue;

        // Set off rewards
        m_txtRewardCoins.gameObject.SetActive(false);
        m_txtRewardBucks.gameObject.SetActive(false);

        // Update Rewards
        if(iCoins > 0)
        {
            m_txtRewardCoins.gameObject.SetActive(true);
            m_txtRewardCoins.text = iCoins.ToString();
        }

        if(iBucks > 0)
        {
            m_txtRewardBucks.gameObject.SetActive(true);
            m_txtRewardBucks.text = iBucks.ToString();
        }

        // Push analytics
        Analytics.CompletedEventChallenge(pWeekly.iChallengeID, m_txtDesc.text);
    }
}
