/*
 * Shows the current event challenge, or a "no event" message, along with its progress bar,
 * target-filled description and coin and bucks rewards. A PlayerPrefs flag records whether the
 * panel has been shown with a real event. A second PlayerPrefs key limits the automatic start-up
 * opening. While the overlay is enabled, each tick of the static remaining-time event from
 * EventChallengeCanvas rewrites the countdown text.
 */
using UnityEngine;
using UnityEngine.UI;
using challenge;

public class EventChallengeOverlay : BaseAnimatedOverlay<EventChallengeOverlay>
{
    [SerializeField] private GameObject     m_objRewards        = null;
    [SerializeField] private Slider         m_sliderProgress    = null;
    [SerializeField] private Text           m_textRemainingTime = null;
    [SerializeField] private Text           m_textDesc          = null;
    [SerializeField] private Text           m_textCoinRewards   = null;
    [SerializeField] private Text           m_textBucksRewards  = null;
    [SerializeField] private Text           m_textProgress      = null;

    [SerializeField] private Text			m_textCards			= null;

    public WeeklyChallengeData		EventData	{ get; set; }

    public bool     WasDisplayed
    {
        get
        {
            // The flag is stored as an int so it lasts across sessions; any positive value counts
            // as displayed, and a missing key reads as 0, meaning false.
            int iHasDisplayed = PlayerPrefs.GetInt("EventChallengeOverlayDisplayed", 0);
            return (iHasDisplayed > 0);                    
        }
        set
        {
            int iValue = value ? 1 : 0;
            PlayerPrefs.SetInt("EventChallengeOverlayDisplayed", iValue);
        }
    }

    protected void OnEnable()
    {
        // Subscribing in OnEnable and removing the handler in OnDisable means the static event
        // only calls UpdateRemainingTime while the overlay is active.
        EventChallengeCanvas.updateRemainingTime += UpdateRemainingTime;
    }

    protected void OnDisable()
    {
        EventChallengeCanvas.updateRemainingTime -= UpdateRemainingTime;
    }

    public override void Open()
    {
        base.Open();
        // The flag is set before the event type is checked; the no-event branch below turns it
        // back off, so only a real event is remembered as displayed.
        WasDisplayed                    = true;
        // Cleared so an old countdown is not shown before the next timer tick arrives.
        m_textRemainingTime.text        = string.Empty;

        // A negative type means there is no event. This branch returns before the view-event
        // button is shown and before progress or reward visibility is touched.
        if (EventData.eType < 0)
        {
            m_textDesc.text             = "No new event today.";
            m_textCoinRewards.text      = "0";
            m_textBucksRewards.text     = "0";

            WasDisplayed                = false;

            return;
        }

        BaseCanvas<EventChallengeCanvas>.Instance.ShowViewEventButton(true);

        string strEventDescription      = EventData.strDescription;
        // For example, 3 of 10 gives the text "3/10", and the slider below gets 3f / 10 = 0.3.
        m_textProgress.text             = EventData.iCurrentValue + "/" + EventData.iTargetValue;
        // Every "%d" in the stored description is replaced with the target value.
        m_textDesc.text                 = QuickTool.ReplaceString(strEventDescription, "%d", EventData.iTargetValue.ToString());
        m_sliderProgress.value          = (float)EventData.iCurrentValue / EventData.iTargetValue;

        // A reward amount of zero or less hides its label instead of showing "0".
        if (EventData.iCoins > 0)
        {
            m_textCoinRewards.text      = EventData.iCoins.ToString();
            m_textCoinRewards.gameObject.SetActive(true);
        }
        else
        {
            m_textCoinRewards.gameObject.SetActive(false);
        }

        if (EventData.iBucks > 0)
        {
            m_textBucksRewards.text     = EventData.iBucks.ToString();
            m_textBucksRewards.gameObject.SetActive(true);
        }
        else
        {
            m_textBucksRewards.gameObject.SetActive(false);
        }
    }

    public void OpenOnStartUp()
    {
        // The overlay opens only when the stored value is exactly 0. A missing key reads as -1 and
        // returns here. After one automatic open the value becomes 1, so later start-ups skip this
        // until something sets the key back to 0.
        int iPrefVal                    = PlayerPrefs.GetInt("OpenOnStartUpEventsOverlay", -1);

        if (iPrefVal != 0)
        {
            return;
        }

        LevelChallengeData.TargetType  eType       = EventData.eType;
        
        if (eType < 0)
        {
            return;
        }

        // A finished event is not shown again on start-up.
        if (UserSettingsManager.Instance.IsEventDone)
        {
            return;
        }

        PlayerPrefs.SetInt("OpenOnStartUpEventsOverlay", 1);
        Open();
    }

    private void AsyncClose()
    {        
        Close();
    }

    public void OnClickCloseButton()
    {
        Close();
    }
    
    private void UpdateRemainingTime()
    {
        // Builds text such as "5 hours remaining" from the canvas's current timer value and unit.
        m_textRemainingTime.text        = BaseCanvas<EventChallengeCanvas>.Instance.TimerValue + " " +
                                          BaseCanvas<EventChallengeCanvas>.Instance.TimerUnit + " remaining";
    }

    protected override void CheckDeviceBackButton()
    {
        if (ShouldTriggerBackButton(false))
        {
            OnClickCloseButton();
        }
    }
}
