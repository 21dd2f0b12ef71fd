/*
 * Shows friends or world leaderboard scores for one of six stadiums, chosen by index 0 to 5 with
 * the left and right buttons. Ten rank rows are built once in Awake, the template plus nine
 * clones, and every board change first hides them through ResetLeaderboard. A request goes to
 * GameServiceHelper with the stadium index cast to LeaderboardType; its callback builds profiles
 * from the scores, fetches user names through Social.LoadUsers, then fills the local row and the
 * ten rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class LeaderboardOverlay : BaseAnimatedOverlay<LeaderboardOverlay>
{
	#region Variables
	[SerializeField]
	private LbRankItem m_rankLocal;
	[SerializeField]
	private LbRankItem m_rankTemplate;
	[SerializeField]
	private UnityEngine.UI.Image m_imgLogo;
	[SerializeField]
	private UnityEngine.UI.Text m_txtStadiumName;
	[SerializeField]
	private UnityEngine.UI.Text m_txtCurrentLeaderboard;
	[SerializeField]
	private UnityEngine.UI.Button m_btnLeft;
	[SerializeField]
	private UnityEngine.UI.Button m_btnRight;
	[SerializeField]
	private UnityEngine.UI.Button m_btnFriends;
	[SerializeField]
	private UnityEngine.UI.Button m_btnWorld;
	[SerializeField]
	private UnityEngine.UI.ScrollRect m_scrollRect;

	private List<LbRankItem> m_listRank;
	private int m_stadiumIndex;
	#endregion

	#region Override
	protected override void Awake()
	{
		base.Awake();

		m_listRank = new List<LbRankItem>();
		m_listRank.Add(m_rankTemplate);

		// Nine clones plus the template give ten rows, the most scores DidFinishRetrieve can show.
		for (int i = 0; i < 9; ++i)
		{
			Transform tr = ((GameObject)GameObject.Instantiate(m_rankTemplate.gameObject)).transform;
			tr.SetParent(m_rankTemplate.transform.parent, false);
			m_listRank.Add(tr.GetComponent<LbRankItem>());
		}

		m_scrollRect.verticalNormalizedPosition = 1;
	}
	
	public override void Open()
	{
		base.Open();

		ResetLeaderboard();

		// Open always returns to the first stadium.
		m_stadiumIndex = 0;
		ChangeStadium();

		//IMPORTANT: by default it will request friends board.
		RequestLeaderboard(true);
	}
	#endregion

	#region Events
	public void OnClickFriends()
	{
		SfxMngr.PlaySfxUI(SfxUiType.Positive);
		RequestLeaderboard(true);
	}

	public void OnClickWorld()
	{
		SfxMngr.PlaySfxUI(SfxUiType.Positive);
		RequestLeaderboard(false);
	}

	public void OnClickLeft()
	{
		SfxMngr.PlaySfxUI(SfxUiType.Positive);
		// Changing stadium only clears the board; no new request is sent until Friends or World is
		// pressed.
		m_stadiumIndex--;
		ChangeStadium();
	}

	public void OnClickRight()
	{
		SfxMngr.PlaySfxUI(SfxUiType.Positive);
		m_stadiumIndex++;
		ChangeStadium();
	}
	#endregion

	#region Stadium Update
	private void ChangeStadium()
	{
		// use to reset board when the stadium is changed
		ResetLeaderboard();

		m_btnLeft.interactable = true;
		m_btnRight.interactable = true;

		// Because the starting index of the variable is 0, we want to clamp from 0 - 5
		m_stadiumIndex = Mathf.Clamp(m_stadiumIndex, 0, 5);

		if (m_stadiumIndex == 5)
		{
			m_btnRight.interactable = false;
		}
		else if (m_stadiumIndex == 0)
		{
			m_btnLeft.interactable = false;
		}

		// The clamped index also selects the name and logo path, so both Constants arrays need at
		// least six entries.
		m_txtStadiumName.text = Constants.STADIUM_NAME[m_stadiumIndex];
		m_imgLogo.sprite = Resources.Load<Sprite>(Constants.STADIUM_LOGO_PATH[m_stadiumIndex]);
	}
	#endregion

	#region Leaderboard
	private void RequestLeaderboard(bool p_bFriends)
	{
		ResetLeaderboard();

		m_txtCurrentLeaderboard.text = p_bFriends ? "Friends" : "World";
		// The button for the board already shown is disabled, so only the other one can be
		// pressed.
		m_btnWorld.interactable = p_bFriends;
		m_btnFriends.interactable = !p_bFriends;

		GameServiceHelper.RetrieveLeaderboard((LeaderboardType)m_stadiumIndex, p_bFriends, RetrieveLeaderboardCallback);
		// The loading overlay opens after the request starts; the callback closes it with a
		// zero-delay Invoke, which runs on a later frame, so the close still follows this Open if
		// the callback fires immediately.
		BaseCanvas<LoadingOverlay>.Instance.Open();

		Analytics.MultiplayerLeaderboardsSelected(m_stadiumIndex, p_bFriends ? Analytics.LeaderboardType.Friends : Analytics.LeaderboardType.World);
	}

	/// <summary>
	/// Clears all content in the display leaderboard
	/// </summary>
	private void ResetLeaderboard()
	{
		m_btnWorld.interactable = true;
		m_btnFriends.interactable = true;

		m_rankLocal.Hide();

		foreach (LbRankItem rank in m_listRank)
		{
			rank.Hide();
		}
		
		m_txtCurrentLeaderboard.text = string.Empty;
		m_scrollRect.verticalNormalizedPosition = 1;
	}

	private void RetrieveLeaderboardCallback(bool p_bResult, ILeaderboard p_leaderboard)
	{
		// A false result or a null board goes to DidFailRetrieve, which only closes the loading
		// overlay and leaves the rows hidden.
		bool bSuccess = p_bResult && p_leaderboard != null;

		if (!bSuccess)
		{
			DidFailRetrieve();
		}
		else
		{
			int lbScoreLength = p_leaderboard.scores.Length;

			// retrieved local user score
			LbProfile lbLocalProfile = new LbProfile();
			lbLocalProfile.name = Social.localUser.userName;
			lbLocalProfile.rank = 0;
			lbLocalProfile.score = 0;

			if (p_leaderboard.localUserScore != null)
			{
				lbLocalProfile.rank = p_leaderboard.localUserScore.rank;
				lbLocalProfile.score = p_leaderboard.localUserScore.value;
			}

			// An empty board still shows the local row, ranked 0 with score 0 when there is no
			// local score; the null array tells DidFinishRetrieve to leave the ten rows hidden.
			if (lbScoreLength <= 0)
			{
				DidFinishRetrieve(lbLocalProfile, null);
			}
			else
			{
				// retrieved profile data
				LbProfile[] tempLbProfiles = new LbProfile[lbScoreLength];
				string[] tempScoreId = new string[lbScoreLength];

				for (int i = 0; i < lbScoreLength; ++i)
				{
					IScore score = p_leaderboard.scores[i];
					tempScoreId[i] = score.userID;

					tempLbProfiles[i].id		= score.userID;
					tempLbProfiles[i].name		= string.Empty;
					tempLbProfiles[i].rank		= score.rank;
					tempLbProfiles[i].score		= score.value;
				}

				// Names arrive asynchronously; each returned profile is matched to a score by id,
				// and any score whose user is not returned keeps an empty name.
				Social.LoadUsers(tempScoreId, (IUserProfile[] p_profiles) =>
				{
					if (tempLbProfiles.Length > 0)
					{
						int profileCount = p_profiles.Length;

						for (int i = 0; i < profileCount; ++i)
						{
							IUserProfile profile = p_profiles[i];

							for (int j = 0; j < tempLbProfiles.Length; ++j)
							{
								if (profile.id.Equals(tempLbProfiles[j].id))
								{
									tempLbProfiles[j].name = profile.userName;
									break;
								}
							}
						}
					}

					DidFinishRetrieve(lbLocalProfile, tempLbProfiles);
				});
			}
		}
	}

	private void DidFailRetrieve()
	{
		Invoke("CloseLoadingOverlay", 0);
	}

	private void DidFinishRetrieve(LbProfile p_localProfile, LbProfile[] p_profiles)
	{
		Invoke("CloseLoadingOverlay", 0);
		
		m_rankLocal.SetContent(p_localProfile.name, p_localProfile.rank, p_localProfile.score);
		m_rankLocal.Show();

		if (p_profiles == null)
		{
			return;
		}

		// Rows past the number of scores still show, with an empty name, score 0 and their
		// position; for example, three scores fill rows 1 to 3 and rows 4 to 10 are blank entries.
		for (int i = 0; i < m_listRank.Count; ++i)
		{
			string name = string.Empty;
			long score = 0;

			if (i < p_profiles.Length)
			{
				LbProfile profile = p_profiles[i];
				name = profile.name;
				score = profile.score;
			}

			// The rank shown is the row position i + 1, not the rank reported by the board.
			m_listRank[i].SetContent(name, i + 1, score);
			m_listRank[i].Show();
		}
	}

	private void CloseLoadingOverlay()
	{
		BaseCanvas<LoadingOverlay>.Instance.Close();
	}
	#endregion
}
