/*
 * Lets the player choose a Facebook friend and an unlocked stadium, then starts a friend
 * multiplayer match. Open shows a loading overlay, clears old rows and asks the Facebook manager
 * to fetch friends. A coroutine polls until the server and Facebook manager are no longer busy,
 * then either builds one toggle row per friend or shows a "no friend" prompt. Stadium paging wraps
 * around the unlocked count. Start sets the game mode, the selected friend and the stadium, and
 * closes the overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FBFriendsOverlay : BaseAnimatedOverlay<FBFriendsOverlay>
{
	[SerializeField] private RectTransform 		m_friendListContainer	= null;
	[SerializeField] private GameObject 		m_objFriendsListStatus  = null;
	[SerializeField] private GameObject 		m_objFriendData		 	= null;

	[SerializeField] private Text 				m_stadiumName		 	= null;
	[SerializeField] private Image 				m_stadiumIcon		 	= null;
	[SerializeField] private Image 				m_stadiumImage		 	= null;

	[SerializeField] private Button				m_btnStart				= null;
	[SerializeField] private Button 			m_btnNext				= null;
	[SerializeField] private Button 			m_btnPrev				= null;

	/// <summary>
	/// Index of the stadium being shown. It indexes the Constants stadium arrays and is matched
	/// against STADIUM_ID values when the match starts.
	/// </summary>
	private int 								m_iCurrPage				= 0;

	private FBFriendDataDisplay 				m_selectedFriend		= null;
	private List<FacebookFriend> 				m_listFBFriends		 	= null;
	
	protected override void Awake()
	{
		base.Awake();

		m_iCurrPage							    = 0;
		m_listFBFriends					 	    = new List<FacebookFriend>();

		// The overlay always begins on stadium 0; Open does not reset the page, so it stays where
		// the player left it.
		m_stadiumIcon.sprite			 	    = Resources.Load<Sprite>(Constants.STADIUM_LOGO_PATH	[m_iCurrPage]);
		m_stadiumImage.sprite			 	    = Resources.Load<Sprite>(Constants.STADIUM_BANNER_PATH	[m_iCurrPage]);
		m_stadiumName.text 					    = Constants.STADIUM_NAME[m_iCurrPage];
		
	}	

	public override void Open()
	{
		base.Open();
		BaseCanvas<LoadingOverlay>.Instance.Open();
		ResetFriendsList();
        FetchFriendList();

        // Paging is only allowed when more than one stadium is unlocked.
        bool hasOtherStadiums                   = BaseCanvas<MultiplayerOverlay>.Instance.CountUnlockedStadium > 1;
        m_btnPrev.interactable                  = hasOtherStadiums;
        m_btnNext.interactable                  = hasOtherStadiums;
	}
	
	#region Overrides

	public override void OnClickBack ()
	{
		base.OnClickBack ();

		// The coroutines are stopped by name, which works because they were started with string
		// names. This prevents a late fetch or row build from running after the player leaves.
		StopCoroutine("AsyncFetchFriends");
		StopCoroutine("AsyncLoadFriends");

		BaseCanvas<MultiplayerOverlay>.Instance.Open();
	}

	#endregion
	
	#region Friend List

	private void ResetFriendsList()
	{
        m_listFBFriends.Clear();

        List<GameObject> listOldFriends     = new List<GameObject>();

        foreach(Transform objChild in m_friendListContainer)
        {
            GameObject objFriendData        = objChild.gameObject;
            // m_objFriendData is the template row and stays in the container, so only the clones
            // made for earlier friends are collected.
            if (objFriendData.GetInstanceID() != m_objFriendData.GetInstanceID())
            {
                listOldFriends.Add(objFriendData);
            }
               
        }

        // The template is hidden until AsyncLoadFriends reuses it as the first friend's row.
        m_objFriendData.SetActive(false);

        // Destroy is only called once the collection is complete, after the foreach over the
        // container's children has finished.
        listOldFriends.ForEach((child) =>
        {
            Destroy(child);
        });
	}
	
	private void FetchFriendList()
	{
        // The fetch runs asynchronously; AsyncFetchFriends waits for the manager to stop being
        // busy before reading the results.
        CYVERAFacebookMngr.FetchFBFriends();
		StartCoroutine("AsyncFetchFriends");
	}
	
	private void UpdateFriendsList()
	{
		int iFriendCount					    = m_listFBFriends.Count;
		// Exactly one of the "no friends" status object and the list container is visible.
		m_objFriendsListStatus.SetActive		(iFriendCount <= 0);
		m_friendListContainer		 .gameObject.SetActive(iFriendCount > 0);
		
		if(iFriendCount > 0)
		{
			// The loading overlay stays open until AsyncLoadFriends finishes building the rows.
			StartCoroutine("AsyncLoadFriends");
		}
		else
		{
			BaseCanvas<LoadingOverlay>.Instance.Close();
			BaseCanvas<PromptOverlay>.Instance.Open("Challenge Friend",
			                                        "No friend available.");
		}
	}
	
	#endregion
	
	#region OnClick
	
	public void OnClickNavigation(int p_iPageOffset)
	{
		m_iCurrPage					 			+= p_iPageOffset;

        // Wrap-around only checks for exactly -1 and exactly the unlocked count, so it handles
        // steps of one page. With 3 stadiums unlocked, page 0 plus -1 becomes 2, and page 2 plus 1
        // becomes 0.
        if (m_iCurrPage == -1)
        {
            m_iCurrPage                          = BaseCanvas<MultiplayerOverlay>.Instance.CountUnlockedStadium - 1;
        }
        

        if (m_iCurrPage == BaseCanvas<MultiplayerOverlay>.Instance.CountUnlockedStadium)
        {
            m_iCurrPage                          = 0;
        }
		
		m_stadiumIcon.sprite			 		 = Resources.Load<Sprite>(Constants.STADIUM_LOGO_PATH 	[m_iCurrPage]);
		m_stadiumImage.sprite			 		 = Resources.Load<Sprite>(Constants.STADIUM_BANNER_PATH [m_iCurrPage]);

		m_stadiumName.text				 		 = Constants.STADIUM_NAME[m_iCurrPage];
	}
	
	public void OnClickFriend(FBFriendDataDisplay p_selectedFriend)
	{
		Toggle toggleFriend						= p_selectedFriend.GetComponent<Toggle>();
		bool isOn								= toggleFriend.isOn;
		
		// The toggle callback runs for both selecting and deselecting a row, and turning a row off
		// clears the selection.
		if(isOn == false)
		{
			m_selectedFriend					= null;
			m_btnStart.interactable 			= false;
			return;
		}
		
		m_selectedFriend						= p_selectedFriend;
		m_btnStart.interactable 				= true;
		
		// Check if can challenge
		if(!CYVERAServer.CanChallenge(m_selectedFriend.FBFriend.GetUserID()))
		{
			string playerName					= m_selectedFriend.FBFriend.GetName();
			BaseCanvas<PromptOverlay>.Instance.Open	("Challenge Friend",
			                                		"Unable to challenge " + playerName + ". Max invites already reached.");
			// Turning the toggle off after a refused challenge undoes the selection made above,
			// and Start is disabled again.
			toggleFriend.isOn					= false;
			m_selectedFriend					= null;
			m_btnStart.interactable				= false;
		}
	}
	
	public void OnClickStart()
	{
		if(m_listFBFriends.Count <= 0)
		{
			BaseCanvas<PromptOverlay>.Instance.Open	("Challenge Friend",
			                                		"No friend available.");
			return;
		}
		
		if(m_selectedFriend == null)
		{
			BaseCanvas<PromptOverlay>.Instance.Open	("Challenge Friend",
			                                		"Please select a valid friend.");
			return;
		}
		
		string strStadiumName			        = string.Empty;
		// Reverse lookup: the stadium key is the first STADIUM_ID entry whose value equals the
		// current page index.
		foreach(KeyValuePair<string, int> kvPair in Constants.STADIUM_ID)
		{
			if(kvPair.Value == m_iCurrPage)
			{
				strStadiumName							= kvPair.Key;
				break;
			}
		}

        Profile.SetGameMode(             GameMode.MPFriends);
		m_selectedFriend.FBFriend.SetLevelUID(strStadiumName);
		CYVERAFacebookMngr.Instance().ClearSelectedFriend();
		CYVERAFacebookMngr.Instance().SetSelectedFriend(m_selectedFriend.FBFriend);
        BaseEventListener<MainMenuEventListener>.Instance.SetLevel(19);
		// The match counter is the stored "CurrentGame" value plus one, with a missing key giving
		// 1.
		NonMonoManager<GameMngr>.Instance.CurrentGamePerStage 				    = PlayerPrefs.GetInt("CurrentGame", 0) + 1;
		BaseEventListener<MainMenuEventListener>.Instance.SetStadium			(Constants.STADIUM_ID[strStadiumName]);
		Close										();

	}
	
	#endregion
	
	#region Asynchronous
	
	private IEnumerator AsyncFetchFriends()
	{
        int iTimeout                                            = 0;
        // Polls every 0.1 s up to 60 times, so it waits about 6 seconds for both the server and
        // the Facebook manager to become idle.
        while ((CYVERAServer.IsProcessBusy() || CYVERAFacebookMngr.Instance().IsBusy()) && iTimeout < 60)
        {
            iTimeout                                           += 1;

            yield return new WaitForSeconds(0.1f);
        }

        // A timeout or a null result both leave an empty list, which leads to the "No friend
        // available." prompt.
        if (iTimeout < 60)
        {
            FacebookFriend[] fbFriends                          = CYVERAFacebookMngr.Instance().GetAllInstalledFriends();

            if (fbFriends != null)
            {
                m_listFBFriends                                 = new List<FacebookFriend>(fbFriends);
            }
            else
            {
                m_listFBFriends                                 = new List<FacebookFriend>();
            }
        }
        else
        {
            m_listFBFriends                                     = new List<FacebookFriend>();
        }
		
        UpdateFriendsList                                           ();
		StopCoroutine												("AsyncFetchFriends");
	}

	private IEnumerator AsyncLoadFriends()
    {
        int iFriendCount                                            = m_listFBFriends.Count;
        m_objFriendData.SetActive                                   (true);
        // The template itself becomes the first friend's row. Rows for later friends are cloned
        // from it, so they start with the same toggle state and layout.
        m_objFriendData.GetComponent<FBFriendDataDisplay>().SetupData(m_listFBFriends[0]);
        m_objFriendData.GetComponent<Toggle>().isOn                 = false;

        // One clone is added every 0.1 s; for example, 5 friends give 4 clones over about 0.4 s.
        for (int idx = 1; idx < iFriendCount; ++idx)
        {
            GameObject objFriendData                                = Instantiate(m_objFriendData) as GameObject;
            objFriendData.GetComponent<FBFriendDataDisplay>().SetupData(m_listFBFriends[idx]);
            objFriendData.transform.SetParent                       (m_friendListContainer);
            // Scale is reset to one after the row is parented to the container.
            objFriendData.transform.localScale                      = Vector3.one;

            yield return new WaitForSeconds                         (0.1f);
        }

        // Nothing is selected after a reload, so Start stays disabled until the player picks a
        // row.
        m_selectedFriend                                            = null;
        m_btnStart.interactable                                     = false;

        BaseCanvas<LoadingOverlay>.Instance.Close                   ();
        StopCoroutine                                               ("AsyncLoadFriends");
    }
	
	#endregion
}
