/*
 * Controls the event challenge entry on screen. Start loads the weekly challenge into the
 * EventChallengeOverlay and treats a unique ID above 0 as an event being available.
 * ShowViewEventButton then shows either a plain view button or, once the overlay has been
 * displayed and time remains, a countdown container. The countdown works out the remaining time
 * from the server times plus the local time elapsed since the last server callback. It then ticks
 * once a second in a coroutine, updating the timer texts and raising the static
 * updateRemainingTime event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EventChallengeCanvas : BaseCanvas<EventChallengeCanvas>
{
    public delegate void UpdateEventTimer();

    public static event UpdateEventTimer updateRemainingTime;

    [SerializeField] private GameObject     m_objViewEventBtn;
    [SerializeField] private GameObject     m_objTimerContainer;
    [SerializeField] private Text           m_txtEventTimerValue;
    [SerializeField] private Text           m_txtEventTimerUnit;

    private GameObject  m_objActiveEventBtn;
    private Animator    m_animator;
    private System.TimeSpan m_tsTimeLeft;
    private int         m_iTimerValue;
    private string      m_strTimerUnit;

    /// <summary>
    /// These expose the value and unit last computed by the countdown, to listeners of
    /// updateRemainingTime.
    /// </summary>
    public int          TimerValue              { get { return m_iTimerValue; } }
    public string       TimerUnit               { get { return m_strTimerUnit; } }

    protected void Start() 
    {
        m_animator = GetComponent<Animator>();

        BaseCanvas<EventChallengeOverlay>.Instance.EventData = challenge.Database.Instance().GetWeeklyChallenge();

        bool bHasEventToday = BaseCanvas<EventChallengeOverlay>.Instance.EventData.iUniqueID > 0;

        // A default active button is assigned before ShowViewEventButton, so its SetActive call
        // has a target even when no event is shown.
        m_objActiveEventBtn = m_objViewEventBtn;
        ShowViewEventButton(bHasEventToday);
    }

    /// <summary>
    /// The deadline minus the server-reported time gives the time left. When the stored callback
    /// timestamp's seconds field is above 0, the time elapsed since then in UTC is added to the
    /// server time first.
    /// </summary>
    private void ComputeRemainingTime()
    {
        System.DateTime dtDeadline = BaseCanvas<EventChallengeOverlay>.Instance.EventData.dtDeadline;
        System.DateTime dtCurrentTime = BaseCanvas<EventChallengeOverlay>.Instance.EventData.dtTime;

        if (CYVERAServer.TimeSinceLastEventChallengeCallback.Second > 0)
        {
            dtCurrentTime = dtCurrentTime.Add(System.DateTime.UtcNow.Subtract(CYVERAServer.TimeSinceLastEventChallengeCallback));
        }

        m_tsTimeLeft = dtDeadline.Subtract(dtCurrentTime);
    }

    /// <summary>
    /// Each tick takes one second off and then shows the largest non-zero unit. For example, 1 day
    /// 3 hours shows as "01" "DAY", and 2 days shows as "02" "DAYS". When the span reaches 0, no
    /// branch matches, so the value and unit from the previous tick stay.
    /// </summary>
    private IEnumerator StartEventTimerCountdown()
    {
        m_iTimerValue = 0;
        m_strTimerUnit = "DAY";

        while (m_tsTimeLeft.TotalSeconds > 0)
        {
            m_tsTimeLeft = m_tsTimeLeft.Subtract(System.TimeSpan.FromSeconds(1));

            if (m_tsTimeLeft.Days > 0)
            {
                m_iTimerValue = m_tsTimeLeft.Days;
                m_strTimerUnit = m_tsTimeLeft.Days > 1 ? "DAYS" : "DAY";
            }
            else if (m_tsTimeLeft.Hours > 0)
            {
                m_iTimerValue = m_tsTimeLeft.Hours;
                m_strTimerUnit = m_tsTimeLeft.Hours > 1 ? "HOURS" : "HOUR";
            }
            else if (m_tsTimeLeft.Minutes > 0)
            {
                m_iTimerValue = m_tsTimeLeft.Minutes;
                m_strTimerUnit = m_tsTimeLeft.Minutes > 1 ? "MINS" : "MIN";
            }
            else if (m_tsTimeLeft.Seconds > 0)
            {
                m_iTimerValue = m_tsTimeLeft.Seconds;
                m_strTimerUnit = m_tsTimeLeft.Seconds > 1 ? "SECS" : "SEC";
            }
        
            // The "00" format pads the value to two digits, so 5 shows as "05".
            m_txtEventTimerValue.text = string.Format("{0:00}", m_iTimerValue);
            m_txtEventTimerUnit.text = m_strTimerUnit;

            if (updateRemainingTime != null)
            {
                updateRemainingTime();
            }

            yield return new WaitForSeconds(1.0f);
        }

        m_txtEventTimerValue.text = string.Format("{0:00}", m_iTimerValue);
        m_txtEventTimerUnit.text = m_strTimerUnit;

        if (updateRemainingTime != null)
        {
            updateRemainingTime();
        }
    }

    public void OnClickViewEvent()
    {
        BaseCanvas<EventChallengeOverlay>.Instance.Open();
    }

    private void SetupActiveEventBtn()
    {
        m_objViewEventBtn.SetActive(false);
        m_objTimerContainer.SetActive(false);

        ComputeRemainingTime();

        if (BaseCanvas<EventChallengeOverlay>.Instance.WasDisplayed
            && m_tsTimeLeft.TotalSeconds > 0)
        {
            m_objActiveEventBtn = m_objTimerContainer;
            // The coroutine is stopped by name before starting, so a repeated setup never runs two
            // countdowns. Stopping by name only works for a coroutine started by name, as here.
            StopCoroutine("StartEventTimerCountdown");
            StartCoroutine("StartEventTimerCountdown");
        }
        else
        {
            m_objActiveEventBtn = m_objViewEventBtn;
        }
    }

    /// <summary>
    /// An event marked done in user settings always hides the button, whatever is passed in. Setup
    /// runs only when the button will be shown, and both objects are hidden there first.
    /// </summary>
    public void ShowViewEventButton(bool p_bShow)
    {
        p_bShow &= !UserSettingsManager.Instance.IsEventDone;

        if (p_bShow)
        {
            SetupActiveEventBtn();
        }
        
        m_objActiveEventBtn.SetActive(p_bShow);
    }

    public void AnimIn()
    {
        m_animator.SetBool("AnimIn", true);
    }
}
