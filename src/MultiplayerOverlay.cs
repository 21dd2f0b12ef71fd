/*
 * Drives the multiplayer menu's challenger list and its Facebook and server login buttons. Open
 * counts the unlocked stadiums. If Facebook is logged in, it shows the loading overlay and, two
 * seconds later, either logs into the server or checks for updates. Both paths call back into
 * UpdateChallengersDisplay, which clears the old rows and copies the displayed challenges into
 * m_listChallengerData. It then starts AsyncLoadChallengers, which fills the template row
 * m_objChallengerData with the first entry and clones it for the rest. The buttons check internet,
 * Facebook login and server login in that order before acting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

// Container object.
public class MultiplayerOverlay : BaseAnimatedOverlay<MultiplayerOverlay>
{
	//---------------------------------- INSPECTOR VARIABLES ----------------------------------//

	[SerializeField] RectTransform m_challengerListContainer;
	/// <summary>
	/// Holds a Text component cached in Awake; it is shown instead of the list when the player is
	/// not logged in or has no challengers.
	/// </summary>
	[SerializeField] GameObject m_objChallengerListStatus;
	/// <summary>
	/// Template row that also displays the first challenger; ResetChallengerList spares it and
	/// AsyncLoadChallengers clones it for every other entry.
	/// </summary>
	[SerializeField] GameObject m_objChallengerData;

	[SerializeField] Text m_txtFbBtnLabel;
	[SerializeField] Text m_txtAccount;

	// Cached variables.
	int m_iCountUnlockedStadium;

	// Member variables.
	Text m_txtChallengerListStatus;

	/// <summary>
	/// Filled by FetchChallengerList, emptied by ResetChallengerList, and read by index in
	/// AsyncLoadChallengers.
	/// </summary>
	List<MultiplayerChallenge> m_listChallengerData;
	ChallengerDataDisplay m_selectedChallenger;

	/// <summary>
	/// Set by AsyncFBConnectResponse once its wait ends without a Facebook login; FBLoginCallback
	/// reads it and resets it to false on both branches.
	/// </summary>
	bool m_bIsFBConnectTimeOut = false;
	bool m_bEnableCloudSyncNotif = false;

	//---------------------------------- PROPERTIES ----------------------------------//

	public int CountUnlockedStadium { get { return m_iCountUnlockedStadium; } }

	//---------------------------------- UNITY FUNCTIONS ----------------------------------//

	protected override void Awake()
	{
		base.Awake();
		// Only a starting value; Open recounts it each time the overlay opens.
		m_iCountUnlockedStadium = 0;

		m_listChallengerData = new List<MultiplayerChallenge>();
		m_txtChallengerListStatus = m_objChallengerListStatus.GetComponent<Text>();
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	//---------------------------------- OPEN/CLOSE FUNCTIONS ----------------------------------//

	public override void OnClickBack()
	{
		base.OnClickBack();
		Profile.SetGameMode(GameMode.Standby);
	}

	public override void Open()
	{
		base.Open();

		m_iCountUnlockedStadium = 0;
		// Stadium indices here run from 1 to MAX_STADIUM inclusive; e.g. MAX_STADIUM 3 with
		// stadiums 1 and 2 unlocked gives a count of 2, which RandomMatchOverlay uses as its page
		// count.
		for (int idx = 1 ; idx <= Constants.MAX_STADIUM ; idx++)
		{
			SavedStadiumInfo stadiumInfo = SaveMngr.Instance.GetCurrentStadiumData(idx);

			if (stadiumInfo.bUnlock)
			{
				m_iCountUnlockedStadium++;
			}
		}
		string strID = SaveMngr.Instance.GetFacebookLinkedID();

		bool bIsFBLogin = CYVERAFacebookMngr.Instance().IsUserFBLogIn();

		Utilities.UpdateAccountText(m_txtAccount, CYVERAFacebookMngr.Instance().IsUserFBLogIn(), true);

		if (CYVERAFacebookMngr.Instance().IsUserFBLogIn())
		{
			m_txtFbBtnLabel.text = "LOG OUT";

			// An existing server session only needs an update check; otherwise a full login runs.
			// Either way the loading overlay stays up until UpdateChallengersDisplay closes it.
			if (CYVERAServer.IsLogin)
			{
				BaseCanvas<LoadingOverlay>.Instance.Open();
				// Invoke finds the method by its name string, so renaming DelayServerCheckUpdates
				// or DelayServerLogin breaks this call without a compile error.
				Invoke("DelayServerCheckUpdates", 2);
			}
			else
			{
				BaseCanvas<LoadingOverlay>.Instance.Open();
				Invoke("DelayServerLogin", 2);
			}
		}
		else
		{
			m_txtFbBtnLabel.text = "LOG IN";
		}
	}

	public override void Close()
	{
		base.Close();

		// The displays are collected before the template is moved, so the array keeps the old
		// hierarchy order.
		ChallengerDataDisplay[] challengerDataDisplays = m_challengerListContainer.GetComponentsInChildren<ChallengerDataDisplay>();
		m_objChallengerData.transform.SetAsFirstSibling();

		// The loop stops at index 1, so the first display found is kept and every later one is
		// destroyed.
		for (int idx = challengerDataDisplays.Length - 1; idx > 0; idx--)
		{
			Destroy(challengerDataDisplays[idx].gameObject);
		}
	}

	// Subscribe this to game pause/lose focus event.
	void OnApplicationPause(bool pauseStatus)
	{
		bool bIsFBLogin = CYVERAFacebookMngr.Instance().IsUserFBLogIn() && CYVERAServer.IsLogin;
		// Refreshes only on resume (pauseStatus false), and only when both Facebook and the server
		// are logged in.
		if (!pauseStatus && bIsFBLogin)
		{
			BaseCanvas<LoadingOverlay>.Instance.Open();

			Invoke("DelayServerCheckUpdates", 2);
		}
	}

	//---------------------------------- REFRESH FUNCTIONS ----------------------------------//

	void DelayServerLogin()
	{
		CYVERAServer.Login(UpdateChallengersDisplay, null, true);
	}

	void DelayServerCheckUpdates()
	{
		CYVERAServer.CheckUpdates(UpdateChallengersDisplay);
	}

	/// <summary>
	/// Central refresh that the server login and update-check callbacks and AsyncRefresh all end
	/// in.
	/// </summary>
	void UpdateChallengersDisplay()
	{
		// Clearing first keeps repeated refreshes from stacking duplicate rows.
		ResetChallengerList();

		bool bIsFBLogin = CYVERAFacebookMngr.Instance().IsUserFBLogIn() && CYVERAServer.IsLogin;

		m_objChallengerListStatus.SetActive(!bIsFBLogin);
		m_challengerListContainer.gameObject.SetActive(bIsFBLogin);

		Utilities.UpdateAccountText(m_txtAccount, CYVERAFacebookMngr.Instance().IsUserFBLogIn(), true);

		if (bIsFBLogin)
		{
			FetchChallengerList();

			m_txtFbBtnLabel.text = "LOG OUT";

			// The early return is required because AsyncLoadChallengers reads entry 0 without
			// checking whether the list is empty.
			if (m_listChallengerData.Count <= 0)
			{
				m_objChallengerListStatus.SetActive(true);
				m_challengerListContainer.gameObject.SetActive(false);
				m_txtChallengerListStatus.text = "No challengers available.";
				BaseCanvas<LoadingOverlay>.Instance.Close();
				return;
			}

			BaseCanvas<LoadingOverlay>.Instance.Open();
			// Started by name so that the StopCoroutine("AsyncLoadChallengers") calls can match
			// it.
			StartCoroutine("AsyncLoadChallengers");
		}
		else
		{
			m_txtFbBtnLabel.text = "LOG IN";
			m_txtChallengerListStatus.text = "Login to Facebook to view your existing challengers!";
			BaseCanvas<LoadingOverlay>.Instance.Close();
		}
	}

	void ResetChallengerList()
	{
		m_listChallengerData.Clear();

		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in m_challengerListContainer.transform) {
			GameObject obj = child.gameObject;

			// Instance IDs are compared so that only the template survives. Children are collected
			// first and destroyed after the loop rather than during the Transform enumeration.
			if(obj.GetInstanceID() != m_objChallengerData.GetInstanceID())
			{
				children.Add(obj);
			}
		}

		children.ForEach(child => Destroy(child));
	}
	void FetchChallengerList()
	{
		// The items are copied into the member list before the returned list is cleared.
		List<MultiplayerChallenge> listChallengerRaw = MultiplayerDataManager.Instance().GetAllDisplayedChallenges();

		foreach (MultiplayerChallenge challengerRaw in listChallengerRaw)
		{
			m_listChallengerData.Add(challengerRaw);
		}
		listChallengerRaw.Clear();
	}

	//---------------------------------- Sub-Activity: LOG OUT ----------------------------------//

	void FBLoginCallback()
	{
		// Cancels the timeout watcher. If it already fired, the flag is set, so this logs out and
		// reports the timeout instead of continuing.
		StopCoroutine("AsyncFBConnectResponse");

		if (m_bIsFBConnectTimeOut)
		{
			m_bIsFBConnectTimeOut = false;
			CYVERAFacebookMngr.Instance().Logout();
			BaseCanvas<PromptOverlay>.Instance.Open("Facebook", "Server timeout. Try again later.");
			return;
		}

		m_bIsFBConnectTimeOut = false;
		StartCoroutine("AsyncFBLoginCallback");
	}

	//---------------------------------- BUTTON METHODS ----------------------------------//

	public void OnClickFB()
	{
		if (Utilities.CheckForInternet())
		{
			// When fully logged in, the button opens the logout and cloud-sync overlay. Otherwise
			// a server login runs, and its callback redraws the list.
			if (CYVERAFacebookMngr.Instance().IsUserFBLogIn() && CYVERAServer.IsLogin)
			{
				BaseCanvas<MPLogoutCloudSyncOverlay>.Instance.Open();
			}
			else
			{
				CYVERAServer.Login(UpdateChallengersDisplay, null, true);
			}
		}
		else
		{
			BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.");
		}
	}

	public void OnClickFriends()
	{
		if (Utilities.CheckForInternet())
		{
			if (CYVERAFacebookMngr.Instance().IsUserFBLogIn())
			{
				if(CYVERAServer.IsLogin)
				{
					Close();
					BaseCanvas<FBFriendsOverlay>.Instance.Open();
				}
				else
				{
					CYVERAServer.Login(UpdateChallengersDisplay, null, true);
				}
			}
			else
			{
				BaseCanvas<PromptOverlay>.Instance.Open("Facebook", "Please log in to Facebook first.");
			}
		}
		else
		{
			BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.");
		}
	}

	public void OnClickRandomMatch()
	{
		if (Utilities.CheckForInternet())
		{
			if (CYVERAFacebookMngr.Instance().IsUserFBLogIn())
			{
				if(CYVERAServer.IsLogin)
				{
					// Close destroys the cloned rows but leaves CountUnlockedStadium intact, which
					// RandomMatchOverlay reads in its Open.
					Close();
					BaseCanvas<RandomMatchOverlay>.Instance.Open();
				}
				else
				{
					CYVERAServer.Login(UpdateChallengersDisplay, null, true);
				}
			}
			else
			{
				BaseCanvas<PromptOverlay>.Instance.Open("Facebook", "Please log in to Facebook first.");
			}
		}
		else
		{
			BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.");
		}
	}

	//---------------------------------- ASYNC FUNCTIONS ----------------------------------//

	IEnumerator AsyncFBConnectResponse()
	{
		int iTimeoutCtr = 0;
		const int iTimeout = 110;
		// Waits the full 110 ticks of 0.1 s (about 11 s) without checking early, then tests the
		// login once.
		while (iTimeoutCtr < iTimeout)
		{
			iTimeoutCtr++;
			yield return new WaitForSeconds(0.100f);
		}

		if (!CYVERAFacebookMngr.Instance().IsUserFBLogIn())
		{
			StopCoroutine("AsyncFBConnectResponse");
			m_bIsFBConnectTimeOut = true;
			BaseCanvas<LoadingOverlay>.Instance.Close();
			BaseCanvas<PromptOverlay>.Instance.Open("Facebook", "Server timeout. Please try again later.");
		}
	}

	IEnumerator AsyncFBLoginCallback()
	{
		int iTimeout = 0;

		// Polls every 0.1 s for at most 60 ticks (about 6 s) while the server is busy, Facebook is
		// busy, or Facebook is not yet logged in.
		while ((CYVERAServer.IsProcessBusy() || !CYVERAFacebookMngr.Instance().IsUserFBLogIn() || CYVERAFacebookMngr.Instance().IsBusy()) && iTimeout < 60)
		{
			iTimeout++;
			yield return new WaitForSeconds(0.100f);
		}

		// A count of 60 means the wait condition still held when the limit was reached.
		if (iTimeout >= 60)
		{
			BaseCanvas<LoadingOverlay>.Instance.Close();
			BaseCanvas<PromptOverlay>.Instance.Open("Facebook", "Server timeout. Try again later.");
			StopCoroutine("AsyncFBLoginCallback");
		}
		else if (CYVERAFacebookMngr.Instance().IsUserFBLogIn())
		{
			// AsyncRefresh then waits for this retrieval to settle before redrawing.
			CYVERAServer.RetrieveMultiplayerChallenges();

			if (m_bEnableCloudSyncNotif)
			{
				m_bEnableCloudSyncNotif = false;
			}
			StartCoroutine("AsyncRefresh");

			StopCoroutine("AsyncFBLoginCallback");
		}
	}

	public void OpenCloudSync()
	{
		BaseCanvas<CloudOverlay>.Instance.Open();
	}

	IEnumerator AsyncRefresh()
	{
		int iTimeout = 0;

		while ((CYVERAServer.IsProcessBusy() || CYVERAFacebookMngr.Instance().IsBusy()) && iTimeout < 60)
		{
			iTimeout++;
			yield return new WaitForSeconds(0.100f);
		}

		if (iTimeout < 60)
		{
			UpdateChallengersDisplay();
			StopCoroutine("AsyncRefresh");
		}
		else
		{
			BaseCanvas<LoadingOverlay>.Instance.Close();
			BaseCanvas<PromptOverlay>.Instance.Open("Facebook", "Server timeout. Try again later.");
			StopCoroutine("AsyncRefresh");
		}
	}

	IEnumerator AsyncLoadChallengers()
	{
		int iTimeout = 0;
		// The count is taken before waiting, so the loop below uses the list size from when
		// loading began.
		int iChallengerCount = m_listChallengerData.Count;

		while ((CYVERAServer.IsProcessBusy() || CYVERAFacebookMngr.Instance().IsBusy()) && iTimeout < 60)
		{
			iTimeout++;
			yield return new WaitForSeconds(0.100f);
		}

		if (iTimeout >= 60)
		{
			BaseCanvas<LoadingOverlay>.Instance.Close();
			BaseCanvas<PromptOverlay>.Instance.Open("Facebook", "Server timeout. Try again later.");
			StopCoroutine("AsyncLoadChallengers");
		}

		// The template is activated and filled first, so every clone made from it starts active.
		m_objChallengerData.SetActive(true);
		m_objChallengerData.GetComponent<ChallengerDataDisplay>().SetupData(m_listChallengerData[0]);

		for (int idx = 1; idx < iChallengerCount; ++idx)
		{
			GameObject objChallengerData = Instantiate(m_objChallengerData) as GameObject;
			objChallengerData.GetComponent<ChallengerDataDisplay>().SetupData(m_listChallengerData[idx]);

			// SetParent keeps the world transform by default, so the scale is reset to one
			// afterwards.
			objChallengerData.transform.SetParent(m_challengerListContainer);
			objChallengerData.transform.localScale = Vector3.one;
			// Rows appear 0.1 s apart; e.g. 5 challengers add their 4 clones over about 0.4 s.
			yield return new WaitForSeconds(0.100f);
		}

		BaseCanvas<LoadingOverlay>.Instance.Close();
	}
}
