using System;
using System.Collections.Generic;
using Facebook;
using LitJson;

/// <summary>
/// The game's Facebook session over FacebookMngr. A login stores the player's Facebook id and
/// first name in the save and hands on to the callbacks CYVERAServer set; with none set it starts
/// the server login itself. Friends come from the Graph friends list, mapped to server user ids.
/// </summary>
public class CYVERAFacebookMngr
{
	private const string LOGIN_SCOPE = "public_profile,user_friends";

	/// <summary>
	/// One-shot: each login result clears both before calling the one that applies.
	/// </summary>
	public static Action LoginSuccessCallback = null;
	public static Action LoginFailedCallback = null;

	private static CYVERAFacebookMngr s_instance = null;

	private bool m_bIsBusy = false;
	private List<FacebookFriend> m_listInstalledFriends = new List<FacebookFriend>();
	// Kept by reference: the copy constructor would drop the user id and the stadium key.
	private FacebookFriend m_selectedFriend = null;

	public static CYVERAFacebookMngr Instance()
	{
		if (s_instance == null)
		{
			s_instance = new CYVERAFacebookMngr();
		}
		return s_instance;
	}

	public void Init()
	{
		FacebookMngr.Init(OnInitComplete);
	}

	private void OnInitComplete()
	{
		FacebookMngr.SetFBInitComplete(true);
		FacebookMngr.SetFBLogin(FacebookMngr.IsLogin());
	}

	public bool IsUserFBLogIn()
	{
		return FacebookMngr.HasFBInit() && FacebookMngr.IsLogin();
	}

	public bool IsBusy()
	{
		return m_bIsBusy;
	}

	/// <summary>
	/// Without an earlier Init (the game started offline) the SDK is initialised first.
	/// </summary>
	public void Login()
	{
		m_bIsBusy = true;
		if (FacebookMngr.HasFBInit())
		{
			FacebookMngr.Login(LOGIN_SCOPE, OnLogin);
		}
		else
		{
			FacebookMngr.Init(delegate { OnInitComplete(); FacebookMngr.Login(LOGIN_SCOPE, OnLogin); });
		}
	}

	private void OnLogin(FBResult p_result)
	{
		FacebookMngr.SetFBLogin(FacebookMngr.IsLogin());
		if (!FacebookMngr.IsLogin())
		{
			m_bIsBusy = false;
			LoginDone(false);
			return;
		}

		FacebookMngr.Send("/me?fields=id,first_name", HttpMethod.GET, OnMe);
	}

	private void OnMe(FBResult p_result)
	{
		m_bIsBusy = false;
		if (!string.IsNullOrEmpty(p_result.Error))
		{
			Logout();
			LoginDone(false);
			return;
		}

		JsonData jsonData = JsonMapper.ToObject(p_result.Text);
		string strID = jsonData["id"].ToString();
		SaveMngr.Instance.SetFacebookLinkedID(strID);
		SaveMngr.Instance.SetUsername(jsonData["first_name"].ToString());

		Analytics.FacebookLoginComplete(strID);
		ConnectOverlay.FacebookLoginReward();
		LoginDone(true);
	}

	private static void LoginDone(bool p_bSuccess)
	{
		Action callback = p_bSuccess ? LoginSuccessCallback : LoginFailedCallback;
		LoginSuccessCallback = null;
		LoginFailedCallback = null;

		if (callback != null)
		{
			callback();
		}
		else if (p_bSuccess)
		{
			// A login started outside CYVERAServer (the title's Facebook button) goes on to the
			// server login, which then finds the Facebook session and validates the user.
			CYVERAServer.Login(null, null);
		}
	}

	public void Logout()
	{
		FacebookMngr.Logout();
		m_listInstalledFriends.Clear();
		m_selectedFriend = null;
	}

	/// <summary>
	/// Busy until the list has arrived; friends who have the game then get their server user ids.
	/// </summary>
	public static void FetchFBFriends()
	{
		Instance().m_bIsBusy = true;
		FacebookMngr.Send("/me/friends?fields=id,name,installed", HttpMethod.GET, Instance().OnFriends);
	}

	private void OnFriends(FBResult p_result)
	{
		m_listInstalledFriends.Clear();
		if (string.IsNullOrEmpty(p_result.Error))
		{
			JsonData data = JsonMapper.ToObject(p_result.Text)["data"];
			for (int i = 0; i < data.Count; ++i)
			{
				FacebookFriend friend = new FacebookFriend(data[i].ToJson());
				if (friend.IsInstalled())
				{
					m_listInstalledFriends.Add(friend);
				}
			}
		}

		if (m_listInstalledFriends.Count > 0 && CYVERAServer.IsLogin)
		{
			FetchUserIDs();
		}
		m_bIsBusy = false;
	}

	/// <summary>
	/// The server answers [{"id":n,"facebook_id":"..","first_name":".."}, ...] for the ids it knows.
	/// </summary>
	private void FetchUserIDs()
	{
		List<string> listFBIDs = new List<string>();
		foreach (FacebookFriend friend in m_listInstalledFriends)
		{
			listFBIDs.Add(friend.GetFacebookID());
		}

		string strResponse;
		if (!CYVERAServer.FetchFriendsUserIDs(out strResponse, listFBIDs))
		{
			return;
		}

		JsonData users = JsonMapper.ToObject(strResponse);
		for (int i = 0; i < users.Count; ++i)
		{
			string strFBID = users[i]["facebook_id"].ToString();
			FacebookFriend friend = m_listInstalledFriends.Find(f => f.GetFacebookID() == strFBID);
			if (friend != null)
			{
				friend.SetUserID(int.Parse(users[i]["id"].ToString()));
			}
		}
	}

	public FacebookFriend[] GetAllInstalledFriends()
	{
		return m_listInstalledFriends.ToArray();
	}

	public FacebookFriend GetSelectedFriend()
	{
		return m_selectedFriend;
	}

	public void SetSelectedFriend(FacebookFriend p_friend)
	{
		m_selectedFriend = p_friend;
	}

	public void ClearSelectedFriend()
	{
		m_selectedFriend = null;
	}
}
