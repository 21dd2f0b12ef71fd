/*
 * Decides which game data sets need downloading by comparing a version JSON against the versions
 * held by SaveMngr, then stores each downloaded set with its new version. StartCheckingForGameData
 * starts the server version check. CheckGameDataVersions records each key whose version differs,
 * and CheckWhatToDownload queues those keys and starts the download with success and failure
 * callbacks. UpdateGameData saves one set and its version, and IsDownloadDone turns true however
 * the process ends.
 */
using UnityEngine;
using System.Collections.Generic; 
using System;
using LitJson;

// ############################################
//	DownloadMngr
// ############################################
public class DownloadMngr : MonoManager<DownloadMngr>
{
	/// <summary>
	/// Maps each key name to its new version string. CheckGameDataVersions fills it and
	/// UpdateGameData reads it, so UpdateGameData throws KeyNotFoundException for a key that did
	/// not change in the last check.
	/// </summary>
	private Dictionary<string, string> m_updatedVersions = new Dictionary<string, string> ();
	private List<DataVersionKey> m_iListOfIndex = new List<DataVersionKey>();
	private string m_strVersionDataJson;
	private List<string> m_strListOfNewData;

	private bool m_bIsDownloadDone = false;
	private bool m_bNeedsToUpdate = false;

	public bool IsDownloadDone { get { return m_bIsDownloadDone; } }

	// - Const KeyNames -
	const string LEVEL_REWARDS = "level_rewards";
	const string STAR_RATINGS = "star_ratings";
	const string PACKS = "packs";
	const string BOOSTS = "boosts";
	const string LOCAL_CHALLENGES = "local_challenges";
	const string STADIUMS = "stadiums";
	const string SWIPE_SETTINGS = "swipe_settings";

	public void CheckGameDataVersions(string p_data)
	{
		// Cleared so that keys from an earlier check are not queued again.
		m_updatedVersions.Clear();

		bool l_needsToUpdate = false;
		JsonData tempJson = JsonMapper.ToObject (p_data);

		// This is an exact string comparison, so "1.0" and "1.00" count as different versions and
		// trigger a download.
		if (! SaveMngr.Instance.GetLevelRewardVersion ().Equals (tempJson [LEVEL_REWARDS].ToString ())) {
			m_updatedVersions.Add (LEVEL_REWARDS, tempJson [LEVEL_REWARDS].ToString ());
			l_needsToUpdate = true;
		}

		if (! SaveMngr.Instance.GetStarRatingVersion ().Equals (tempJson [STAR_RATINGS].ToString ())) {
			m_updatedVersions.Add (STAR_RATINGS, tempJson [STAR_RATINGS].ToString ());
			l_needsToUpdate = true;
		}

		if (! SaveMngr.Instance.GetPacksVersion ().Equals (tempJson [PACKS].ToString ())) {
			m_updatedVersions.Add (PACKS, tempJson [PACKS].ToString ());
			l_needsToUpdate = true;
		}

		if (! SaveMngr.Instance.GetBoostVersion ().Equals (tempJson [BOOSTS].ToString ())) {
			m_updatedVersions.Add (BOOSTS, tempJson [BOOSTS].ToString ());
			l_needsToUpdate = true;
		}

		if (! SaveMngr.Instance.GetLocalChallengeVersion ().Equals (tempJson [LOCAL_CHALLENGES].ToString ())) {
			m_updatedVersions.Add (LOCAL_CHALLENGES, tempJson [LOCAL_CHALLENGES].ToString ());
			l_needsToUpdate = true;
		}

		if (! SaveMngr.Instance.GetStadiumDataVersion ().Equals (tempJson [STADIUMS].ToString ())) {
			m_updatedVersions.Add (STADIUMS, tempJson [STADIUMS].ToString ());
			l_needsToUpdate = true;
		}

		if (! SaveMngr.Instance.GetSwipeDataVersion ().Equals (tempJson [SWIPE_SETTINGS].ToString ())) {
			m_updatedVersions.Add (SWIPE_SETTINGS, tempJson [SWIPE_SETTINGS].ToString ());
			l_needsToUpdate = true;
		}

		// With nothing to update the process counts as done at once. Otherwise the flag stays
		// false until a download callback runs.
		if (l_needsToUpdate) {
			CheckWhatToDownload ();
		} else {
			m_bIsDownloadDone = true;
		}

		// Called whether or not any data set changed.
		CYVERAServer.DownloadRatingReward ();
	}

	public void StartCheckingForGameData()
	{
		// Without a connection the check is skipped and marked done, so code waiting on
		// IsDownloadDone is not held up.
		if(Utilities.CheckForInternet())
		{
			m_bIsDownloadDone = false;
			CYVERAServer.CheckGameDataVersion();
		}
		else
		{
			m_bIsDownloadDone = true;
		}
	}

	public void CheckStartupEvents()
	{
		if(Utilities.CheckForInternet())
		{
			BaseCanvas<EventChallengeOverlay>.Instance.OpenOnStartUp();
			BaseCanvas<TitleOverlay>.Instance.CheckForFackbookOrSyncOffer();

			// The loading overlay stays open only on the Facebook-logged-in paths, where a gift
			// request or login follows. Every other path closes it.
			if(CYVERAFacebookMngr.Instance().IsUserFBLogIn())
			{
				if(CYVERAServer.IsLogin)
				{
                    BaseCanvas<LoadingOverlay>.Instance.Open();	// blocks input until gifts are retrieved.
					CYVERAServer.GetGifts ();
				}
				else
				{
                    BaseCanvas<LoadingOverlay>.Instance.Open();	// blocks input until gifts are retrieved.
					CYVERAServer.Login (null, null, false);
				}
			}
            else
            {
                BaseCanvas<LoadingOverlay>.Instance.Close();
            }
		}
		else
		{
			BaseCanvas<LoadingOverlay>.Instance.Close();
		}
	}

	public void CheckWhatToDownload()
	{
		foreach (KeyValuePair<string, string> pair in m_updatedVersions) 
		{
			CYVERAServer.AddDataToDwonloadProcess (pair.Key);
		}
		// Every changed key is queued before the download starts.
		CYVERAServer.DownloadGameData (DownloadSuccess, DownloadFailed);
	}

	public void UpdateGameData (string p_data, DataVersionKey p_key)
	{
		switch (p_key) {
		case DataVersionKey.LEVEL_REWARDS :
			SaveUtils.SaveData (SaveConstants.SaveDataTypes.LevelRewards, p_data);
			SaveMngr.Instance.SetLevelRewardVersion (m_updatedVersions [LEVEL_REWARDS].ToString ());
			break;
		case DataVersionKey.STAR_RATINGS:
			SaveUtils.SaveData (SaveConstants.SaveDataTypes.StarRating, p_data);
			SaveMngr.Instance.SetStarRatingVersion (m_updatedVersions [STAR_RATINGS].ToString ());
			break;
		case DataVersionKey.PACKS :
			SaveUtils.SaveData (SaveConstants.SaveDataTypes.Packs, p_data);
			SaveMngr.Instance.SetPacksVersion (m_updatedVersions [PACKS].ToString ());
			break;
		case DataVersionKey.BOOSTS :
			SaveUtils.SaveData (SaveConstants.SaveDataTypes.Boosts, p_data);
			SaveMngr.Instance.SetBoostVersion (m_updatedVersions [BOOSTS].ToString ());
			break;
		case DataVersionKey.LOCAL_CHALLENGES :
            SaveUtils.SaveData (SaveConstants.SaveDataTypes.LocalChallenge, p_data);
			SaveMngr.Instance.SetLocalChallengeVersion (m_updatedVersions [LOCAL_CHALLENGES].ToString ());
			break;
		case DataVersionKey.STADIUMS :
			SaveUtils.SaveData (SaveConstants.SaveDataTypes.Stadiums, p_data);
			SaveMngr.Instance.SetStadiumDataVer (m_updatedVersions [STADIUMS].ToString ());
			break;
		case DataVersionKey.SWIPE_SETTINGS :
			// Swipe settings are stored through SaveMngr rather than SaveUtils like the other
			// sets.
			SaveMngr.Instance.SetNewSwipeData (p_data);
			SaveMngr.Instance.SetSwipeDataVer (m_updatedVersions [SWIPE_SETTINGS].ToString ());
			break;
		}
		// Save runs once per stored set, after that set's version has been updated.
		SaveMngr.Instance.Save();
	}


	void DownloadSuccess()
	{
		// Game data is reloaded before the flag is set, so code waiting on IsDownloadDone sees the
		// new data.
		GameLoopMngr.Instance.LoadGameData();
		m_bIsDownloadDone = true;
	}

	void DownloadFailed()
	{
		m_bIsDownloadDone = true;
	}

	void Refresh()
	{
		GameLoopMngr.Instance.ReloadScreen();
	}

	/// <summary>
	/// Ends the process the same way as a failed download, with no saved version changed.
	/// </summary>
	public void FailedToCheckGameData()
	{
		DownloadFailed();
	}
}
