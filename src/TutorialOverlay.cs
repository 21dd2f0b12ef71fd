/*
 * Shows the in-game tutorial pages one at a time while game time is frozen. Open reads the saved
 * page from Profile and shows a given number of consecutive pages; each OnClickNext restores time,
 * advances and saves the page, and then either closes or shows the next page frozen again. The
 * back button acts as Next, and reaching the last page marks the tutorial done in user settings.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialOverlay : BaseAnimatedOverlay<TutorialOverlay>
{
    [SerializeField]
    private Text m_textDesc;
    [SerializeField]
    private Text m_textPage;
    [SerializeField]
    private Image m_imgSpecificIcon;
    [SerializeField]
    private GameObject m_objPhone;
    [SerializeField]
    private Button m_btnNext;

	[SerializeField]
    private Sprite[] m_sprites;

    /// <summary>
    /// Page numbers are 1-based: page n shows inGameTutorials[n-1] and, for most steps,
    /// m_sprites[n-1].
    /// </summary>
    private int m_iCurrPage = 0;
    private int m_iConsecutivePages = 0;

    string m_strTutorialIconPath = "Images/TutorialIcons/image";

    bool m_bTimeCountdownTriggered = false;

    float m_fPrevTime = 0;

    public enum Type { EndGame1 = 9 }

    public int TutorialPage { get; set; }

    /// <summary>
    /// Equals the number of tutorial strings, which is 10.
    /// </summary>
    public int TutorialMaxPage
    {
        get 
        {
            return inGameTutorials.Length;
        }
    }

    string[] inGameTutorials = new string[]
    {
        "Get as many points as you can by making great hits.",
        "Each ballpark challenges you with multiple games. Reach the target score in each to unlock the next game.",
        "The scoreboard shows you the score that you need to beat.",
        "Swipe the screen to pan camera and review the ballpark.\n\nYou can even use pinch gestures to zoom in or out.",
        "When the pitch comes in, hit the ball by swiping your finger at it.",
		"Try again! Swipe the ball with your finger.",
        "You score more points the further you hit the ball. Earn bonus points by hitting objects!",
        "Each game consists of nine pitches. You have eight left to beat the target score.",
        "Well done! You were awarded coins for the points you scored in the game. You can use these to buy things in the store!",
		"This is the store. You can spend coins here to give you an advantage and score more points! Here's 15 MLBucks to get you started! Go on, buy something!",
    };

    protected override void Awake()
    {
        base.Awake();
        m_bTimeCountdownTriggered = false;
        m_fPrevTime = Time.realtimeSinceStartup;

		TutorialPage = 7;
    }

    protected override void CheckDeviceBackButton()
    {
        if (ShouldTriggerBackButton())
        {
            OnClickNext();
        }
    }

    void ResetContent()
    {
		m_textDesc.text = inGameTutorials[m_iCurrPage-1];

        // The BuySomething step shows the phone object instead of an icon; SwipeHomeRunAgain
        // reuses the SwipeHomeRun sprite, and every other page uses the sprite at its own index.
        if (m_iCurrPage != (int)TutorialStep.BuySomething)
        {
            int spriteIndex = m_iCurrPage;
			
			if (m_iCurrPage == (int)TutorialStep.SwipeHomeRunAgain)
			{
				spriteIndex = (int)TutorialStep.SwipeHomeRun;
			}
			
            m_imgSpecificIcon.sprite = m_sprites[spriteIndex-1];
            m_imgSpecificIcon.SetNativeSize();
            m_objPhone.SetActive(false);
            m_imgSpecificIcon.gameObject.SetActive(true);
        }
        else
        {
            m_objPhone.SetActive(true);
            m_imgSpecificIcon.gameObject.SetActive(false);
        }
    }

    public void Open(int p_iConsecutivePages)
    {
        // A second Open while already open is ignored and leaves the current page count unchanged.
        if (m_bIsOpen)
        {
            return;
        }

        m_iConsecutivePages = p_iConsecutivePages;
        m_iCurrPage = Profile.GetInGameTutorialCurrentPage();

        ResetContent();
        Open();

        StartCoroutine("DelayedPause");
    }

    /// <summary>
    /// Waits until a later frame before showing Next and setting timeScale to 0, so the freeze is
    /// not applied inside Open itself.
    /// </summary>
    IEnumerator DelayedPause()
    {
        yield return new WaitForSeconds(0);
        m_btnNext.gameObject.SetActive(true);
        Time.timeScale = 0;
    }

    /// <summary>
    /// Example: Open(2) on saved page 3 shows page 3; the first Next shows page 4 frozen again; the
    /// second brings the count to 0 and closes with timeScale back at 1.
    /// </summary>
    public void OnClickNext()
    {
        Time.timeScale = 1;
        m_btnNext.gameObject.SetActive(false);

        m_iConsecutivePages--;
        ++m_iCurrPage;
        Profile.SetInGameTutorialCurrentPage(m_iCurrPage);

        // With 10 pages this fires once the saved page reaches 10 or more; it writes 0 to the
        // OpenOnStartUpEventsOverlay preference and saves the settings immediately.
        if (Profile.GetInGameTutorialCurrentPage() >= TutorialMaxPage)
        {
            PlayerPrefs.SetInt("OpenOnStartUpEventsOverlay", 0);

            UserSettingsManager.Instance.IsTutorialDone = true;

            SaveMngr.Instance.SaveUserSettings();
            PlayerPrefs.Save();
        }

        if (m_iConsecutivePages <= 0)
        {
            Close();
        }
        else
        {
            ResetContent();
            m_btnNext.gameObject.SetActive(true);
            Time.timeScale = 0;
        }
    }
}
