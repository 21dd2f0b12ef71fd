/*
 * Shows a challenge notification only once per slot index. It refreshes whichever display is
 * assigned, records the index in PlayerPrefs, plays a sound, and runs a coroutine that slides the
 * panel up, waits, slides it down and then calls the callback.
 */
using System.Collections;
using UnityEngine;
using System;

public class ChallengeNotifDisplay : MonoBehaviour
{
    [SerializeField]
    int m_iIndex;

    [SerializeField]
    Animator m_animator;

    [SerializeField]
    AchievementItem m_achItem;

	[SerializeField]
	EventChallengeInGameNotif m_eventInGameNotif;

    Action m_callback;

    public bool WasDisplayed
    {
        get
        {
            // An unset key returns the default -1, so a slot counts as shown only after
            // DisplayNotif has stored 1.
            return PlayerPrefs.GetInt("ChallengeNotifDisplay" + m_iIndex, -1) >= 1;
        }
    }

    protected void Awake ()
    {
        if (m_achItem != null)
        {
            m_achItem.SetupInitial(m_iIndex);
        }
        
        m_animator.Play("Idle");
    }
	
    public bool DisplayNotif(Action p_callback)
    {
        if (WasDisplayed)
        {
            return false;
        }

        m_callback = p_callback;

        if (m_achItem != null)
        {
            m_achItem.UpdateDisplay(false, false, true, false);
        }
		else if( m_eventInGameNotif != null )
		{
			m_eventInGameNotif.UpdateDisplay();
		}
        // This is stored before the animation starts, so a second call returns false even while
        // the first notification is still on screen.
        PlayerPrefs.SetInt("ChallengeNotifDisplay" + m_iIndex, 1);

        StopCoroutine("AsyncDisplayNotif");
        StartCoroutine("AsyncDisplayNotif");
        SfxMngr.PlaySfxUI(SfxUiType.ChallengeComplete);

        return true;
    }

    IEnumerator AsyncDisplayNotif()
    {
        m_animator.Play("SlideUp");

        yield return new WaitForSeconds(Constants.CHALLENGE_NOTIF_DISPLAY_TIME);

        m_animator.Play("SlideDown");

        // Runs as soon as SlideDown is started, not when that animation ends.
        if (m_callback != null)
            m_callback();

        m_callback = null;
    }
}
