/*
 * Drives the title screen: it plays the title animation, reveals the button panel, and routes each
 * title button to another overlay, the account server, social login or Google Play Games. AnimIn,
 * or TitleLogoZoomIn followed by ButtonsPanIn, ends in TitleAnimInPostProcess, which sets standby
 * mode, raises the sync-offer counter, schedules the activity check and starts game services.
 * m_bIdle gates the device back button: Open and OnClickPlay clear it, and it is set again only by
 * the entrance paths, so the quit prompt cannot appear mid-transition. OnClickPlay animates the
 * title out and, after 1.1 seconds, hands over to stadium select.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using card;
using GooglePlayGames;

public class TitleOverlay : BaseOverlay<TitleOverlay>
{
	[SerializeField]
	private Animator m_animPanelAnimator;
	[SerializeField]
	private Animator m_btnPanelAnimator;
	[SerializeField]
	private GameObject m_buttonPanel;
	[SerializeField]
	private Image m_imgBtnPlayServices;

	/// <summary>
	/// True only while the title is settled and accepting input; CheckDeviceBackButton ignores the
	/// back key while it is false.
	/// </summary>
	private bool m_bIdle;

	/// <summary>
	/// Clears all three title animator flags before the base setup, so no title transition fires
	/// until AnimIn or TitleLogoZoomIn sets one.
	/// </summary>
	protected override void Awake()
	{
		// initialize title animation
		m_animPanelAnimator.SetBool("TitleAnimIn", false);				
		m_animPanelAnimator.SetBool("TitleAnimOut", false);				
		m_animPanelAnimator.SetBool("LogoZoomIn", false);				

		base.Awake();
	}

	public override void Open()
	{
		base.Open();
		// Opening restarts the intro, so back-button handling stays off until AsyncAnimIn or
		// ButtonsPanIn marks the screen idle.
		m_bIdle = false;
	}

    public void DelayedOpen(float p_fTimeDelay = 0.0f)
    {
        // Invoke looks Open up by name, so renaming Open would make this call fail without a
        // compile error.
        Invoke("Open", p_fTimeDelay);
    }

    /// <summary>
    /// Sets only TitleAnimIn among the three flags so the animator runs the entrance; AsyncAnimIn
    /// then reveals the buttons on a fixed timer.
    /// </summary>
    public void AnimIn()
	{
		// initialize title animation
		
		m_animPanelAnimator.SetBool("TitleAnimIn", true);				
		m_animPanelAnimator.SetBool("TitleAnimOut", false);				
		m_animPanelAnimator.SetBool("LogoZoomIn", false);		

		StartCoroutine(AsyncAnimIn());		
	}
	
	public void AnimOut()
	{
		// The buttons are hidden first so they cannot be tapped while the title animates out.
		m_buttonPanel.SetActive(false);
		m_animPanelAnimator.SetBool("TitleAnimIn", false);				
		m_animPanelAnimator.SetBool("TitleAnimOut", true);				
		m_animPanelAnimator.SetBool("LogoZoomIn", false);	
	}
	
	/// <summary>
	/// Alternative entrance that stages the button panel in its setup state and zooms the logo;
	/// ButtonsPanIn must follow to slide the buttons in and run the post-process.
	/// </summary>
	public void TitleLogoZoomIn()
	{
		m_btnPanelAnimator.SetBool("SetupAnimIn", true);
		m_btnPanelAnimator.SetBool("AnimIn", false);
		m_animPanelAnimator.SetBool("LogoZoomIn", true);				
		m_animPanelAnimator.SetBool("TitleAnimIn", false);				
		m_animPanelAnimator.SetBool("TitleAnimOut", false);				
	}

	public void ButtonsPanIn()
	{
		m_btnPanelAnimator.SetBool("AnimIn", true);
		m_btnPanelAnimator.SetBool("SetupAnimIn", false);
		TitleAnimInPostProcess();
	}

	/// <summary>
	/// Runs 0.5 seconds after the intro. SkiptoStadiumSelect acts as a one-shot flag: it is cleared
	/// here and skips the version check for this one entry only. Otherwise, with a connection, the
	/// loading overlay is shown while the app version is checked.
	/// </summary>
	void CheckActivity()
	{
		if (GameLoopMngr.Instance.SkiptoStadiumSelect)
		{
			GameLoopMngr.Instance.SkiptoStadiumSelect = false;
			return;
		}
		else
		{
			if (Utilities.CheckForInternet())
			{
				BaseCanvas<LoadingOverlay>.Instance.Open();
				AppVersionHandler.CheckAppVersion();
			}
		}
	}

    public void ShowEventChallenge()
    {
    }

    /// <summary>
    /// Returns early while ConnectOverlay.TickCounter() reports true or the user is not logged in
    /// to the server. The counter is raised once per intro in TitleAnimInPostProcess; once it
    /// reaches SYNC_OFFER_TICK_MAX the backup prompt is shown and the counter restarts at 0, so
    /// with a max of 5 the prompt comes back on every fifth entry that reaches this check.
    /// </summary>
    public void CheckForFackbookOrSyncOffer()
    {
		if (ConnectOverlay.TickCounter() || !CYVERAServer.IsLogin)
        {
            return;
        }

        if (Profile.GetSyncOfferTickCount() >= Constants.SYNC_OFFER_TICK_MAX)
        {
            Profile.SetSyncOfferSettingsTickCount(1);

            BaseCanvas<ConfirmationOverlay>.Instance.Open(
                "SAVE BACKUP", 
                "It's been a while since your last sync. Would you like to perform one now to ensure your progress isn't lost?",
                delegate { TryToBackup(); });

            Profile.SetSyncOfferTickCount(0);

            return;
        }
    }

    /// <summary>
    /// Shared tail of both entrance paths, so every completed intro counts once toward the sync
    /// offer and starts game services.
    /// </summary>
    private void TitleAnimInPostProcess()
	{
        Profile.SetGameMode(GameMode.Standby);
        Profile.SetSyncOfferTickCount(Profile.GetSyncOfferTickCount()+1);

		// Called by name after half a second, so CheckActivity runs after the title has settled.
		Invoke("CheckActivity", 0.5f);
		m_bIdle = true;

        GameServiceHelper.InitializeService();

        ConsumableMngr.ConsumeMarkedBoost();
    }

    /// <summary>
    /// Flags the upload as manual and shows the loading overlay before calling TryToUpload with no
    /// callbacks.
    /// </summary>
    private void TryToBackup()
    {
        BaseCanvas<LoadingOverlay>.Instance.Open();
        CYVERAServer.IsManualSync = true;
        CYVERAServer.TryToUpload(null, null, true);
    }

    private void OpenCloudSync()
    {
        BaseCanvas<SettingsOverlay>.Instance.Open();
        BaseCanvas<SettingsOverlay>.Instance.OnClickSync();
    }

    public void OnClickFacebook()
    {
		// With no connection a network error prompt is shown; if already logged in, an
		// informational prompt; otherwise the login flow starts.
		if (Utilities.CheckForInternet())
		{
			if (CYVERAFacebookMngr.Instance().IsUserFBLogIn())
			{
				BaseCanvas<PromptOverlay>.Instance.Open("Facebook", "You're already login to your Facebook account.");
			}
			else
			{
				CYVERAFacebookMngr.Instance().Login();
			}
		}
		else
		{
			BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.");
		}
    }

	public void OnClickCYVERA()
	{
		// An empty stored email means no server account yet, so the login overlay opens; any other
		// value opens the website in the browser.
		if (UserSettingsManager.Instance.CYVERAEmail.Equals(string.Empty))
		{
			BaseCanvas<CYVERALoginOverlay>.Instance.Open();
		}
		else
		{
			Application.OpenURL("http://www.baseballleague.example/home");
		}
	}

	public void OnClickPlay()
	{
		// Cleared first so the back button cannot raise the quit prompt during the exit
		// transition.
		m_bIdle = false;

		BaseCanvas<EventChallengeCanvas>.Instance.ShowViewEventButton(false);
		AnimOut();

		BaseCanvas<MainMenuBGCanvas>.Instance.MoveUp();
		// The title closes 1.1 seconds later in AsyncOnClickPlay, while the top bar switches to
		// its empty transition layout right away.
		StartCoroutine(AsyncOnClickPlay());
		BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Transition);
	}

	public void OnClickMultiplayer()
	{
		BaseCanvas<MultiplayerOverlay>.Instance.Open();
	}

	public void OnClickShop()
	{
        BaseCanvas<ShopPortalOverlay>.Instance.Open();
	}

	public void OnClickGPlayGames()
	{
        // When already signed in, the button signs out after confirmation; otherwise the loading
        // overlay stays up until authentication reports back, whatever the result.
        if (GameServiceHelper.IsAuthenticated())
        {
            BaseCanvas<ConfirmationOverlay>.Instance.Open(
                "Sign Out",
                "Are you sure you want to sign out from Google Play Games?",
                delegate { PlayGamesPlatform.Instance.SignOut(); });
        }
        else
        {
            BaseCanvas<LoadingOverlay>.Instance.Open();

            PlayGamesPlatform.Instance.Authenticate((bool p_bResult) =>
                {
                    BaseCanvas<LoadingOverlay>.Instance.Close();
                }, false);
        }
	}

    public void OnClickAchievements()
    {
        if (GameServiceHelper.IsAuthenticated())
        {
            GameServiceHelper.ShowAchievements();
        }
        else
        {
            BaseCanvas<LoadingOverlay>.Instance.Open();
    
            PlayGamesPlatform.Instance.Authenticate((bool p_bResult) =>
            {
                BaseCanvas<LoadingOverlay>.Instance.Close();
                // Achievements open only on a successful sign-in; the loading overlay is closed
                // either way.
                if (p_bResult)
                {
                    GameServiceHelper.ShowAchievements();
                }
            }, false);
        }
    }

    public void OnClickLeaderboards()
    {
        if (GameServiceHelper.IsAuthenticated())
        {
            BaseCanvas<LeaderboardOverlay>.Instance.Open();
        }
        else
        {
            BaseCanvas<LoadingOverlay>.Instance.Open();
    
            PlayGamesPlatform.Instance.Authenticate((bool p_bResult) =>
            {
                BaseCanvas<LoadingOverlay>.Instance.Close();
                if (p_bResult)
                {
                    BaseCanvas<LeaderboardOverlay>.Instance.Open();
                }
            }, false);
        }
    }

    /// <summary>
    /// Reports a failed sign-in only when this overlay exists, is open, is the sole overlay layer
    /// and no prompt is already showing; a successful result never shows anything.
    /// </summary>
    public void OnGameServicesAuthenticate(bool p_result)
    {
        if (s_instance == null)
        {
            return;
        }

        // do nothing if title overlay is not open
        if (!m_bIsOpen)
        {
            return;
        }

        // do nothing if prompt screen is visible
        if (BaseCanvas<PromptOverlay>.Instance == null)
        {
            return;
        }

        if (BaseCanvas<PromptOverlay>.Instance.IsOpen == true)
        {
            return;
        }

        // do nothing if a screen is already visible
        if (MonoManager<OverlayMngr>.Instance == null)
        {
            return;
        }

        if (MonoManager<OverlayMngr>.Instance.LayerCount > 1)
        {
            return;
        }

        if (p_result == false)
        {        
            BaseCanvas<PromptOverlay>.Instance.Open("Google Play", "Cannot connect to Google Play.");
        }
    }

	IEnumerator AsyncOnClickPlay()
	{
		yield return new WaitForSeconds(1.1f);
		Close();
		BaseCanvas<StadiumSelectOverlay>.Instance.Open();
        BaseCanvas<StadiumSelectOverlay>.Instance.AnimIn();
	}

	/// <summary>
	/// Timed reveal: the buttons appear 1.1 seconds after AnimIn, the top bar switches to its title
	/// layout 0.21 seconds later, then the screen goes idle and the post-process runs.
	/// </summary>
	IEnumerator AsyncAnimIn()
	{
        yield return new WaitForSeconds(1.1f);
		m_buttonPanel.SetActive(true);		
        yield return new WaitForSeconds(0.21f);
        BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Title);
        m_bIdle = true;
        TitleAnimInPostProcess();
    }
	
	void AutoLogin()
	{
		CYVERAServer.Login(null, null);
	}
	
	protected override void CheckDeviceBackButton()
	{
		// The quit confirmation is offered only when the title is idle and ShouldTriggerBackButton
		// agrees.
		if (!m_bIdle)
		{
			return;
		}
		
		if (ShouldTriggerBackButton())
		{
			BaseCanvas<ConfirmationOverlay>.Instance.Open(
				"Quit Game?",
				"Are you sure you want to quit?",
				delegate
				{
					Application.Quit();
				});
		}
	}

}
