/*
 * Client-side wrapper around QuickWebRequest for the game's REST server and for a SOAP account
 * service. Most calls set a content type, sign the headers with SetHeaders and send a tagged
 * request; RequestDone then hands each reply, by tag, to a handler that writes into the save,
 * player, challenge and UI managers. Multi-step jobs such as login, cloud backup and restore, and
 * game data download are queued as actions in m_process. They advance one request at a time from
 * RequestDone until the queue empties or a step fails, and then a stored success or failure
 * callback runs. Multiplayer challenge calls instead read their reply at once through Send and
 * GetResponse, and they track a separate busy state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using card;
using boost;
using challenge;
using LitJson;

/// <summary>
/// Every member except ReloadScreen is static, so all callers share one queue, one set of callbacks
/// and the single header and payload state held by QuickWebRequest. Each request must have its
/// content type, load and headers prepared and be sent before the next request is prepared.
/// </summary>
public class CYVERAServer
{
	/// <summary>
	/// Default base URL; StartServer uses it only when the GAME_SERVER_URL environment variable is
	/// unset.
	/// </summary>
	private const string CYVERA_SERVER = "https://game-api.example/";
	private const string CYVERA_API_KEY = "YOUR_API_KEY";
	private const string CYVERA_API_SECRET = "YOUR_API_SECRET";
	/// <summary>
	/// Sent only as the SOAPAction header value in CYVERALoginRegister; the SOAP request itself
	/// goes to the account service address.
	/// </summary>
	private const string CYVERA_LOGIN_URL = "http://services.registration.example/registration/identityPoint/identify";
	private const string CYVERA_REGISTER_URL = "http://services.registration.example/registration/identityPoint/create";
	private const string CYVERA_CONTENT_TYPE_URL_ENCONDED = "application/x-www-form-urlencoded";
	private const string CYVERA_CONTENT_TYPE_XML = "text/xml";

	/// <summary>
	/// Header names that SetHeaders writes on every signed request; the token header is added only
	/// once a token is stored.
	/// </summary>
	private const string s_strTimeStamp = "x-timestamp";
	private const string s_strAPIKey = "x-api-key";
	private const string s_strSignature = "x-signature";
	private const string s_strAuthToken = "x-user-token";

	private static bool CYVERA_ENABLE_DEBUG_SERVER = false;

	/// <summary>
	/// Paths relative to the base URL. Each one is also the string that SetHeaders signs, so the
	/// signed path and the requested path must be the same constant.
	/// </summary>
	private const string 	s_strCheckAppVersion= "/application_version/get_ios_version.json";
	private const string	s_strCheckGameDataVersion = "/data_version/validate.json";
	private const string 	s_strDownloadLevelReward = "/level_reward/retrieve.json";
	private const string 	s_strDownloadStarRatings = "/star_rating/retrieve.json";
	private const string 	s_strDownloadPacks = "/pack/retrieve.json";
	private const string	s_strDownloadBoosts = "/boost/retrieve.json";
	private const string 	s_strDownloadLocalChallenge = "/local_challenge/retrieve.json";
	private const string	s_strDownloadStadium = "/stadium/retrieve.json";
	private const string 	s_strDownloadSwipeSettings = "/swipe_setting/retrieve.json";
	private const string 	s_strDownloadRatingReward = "/rating_reward/get_reward.json";

	private const string 	s_strRetrieveGifts = "/gift_bundle/retrieve.json";
	private const string 	s_strClaimGift = "/gift_bundle/claim.json";

	private const string 	s_strVerifyPurchase = "/purchase_validation/verify.json";

	private const string 	s_strValidateUser = "/user/validate_user.json";
	private const string 	s_strCreateUser = "/user/create_user.json";
	private const string 	s_strLoginUser = "/user/login_user.json";
	private const string 	s_strUpdateUser = "/user/update_user.json";
	private const string 	s_strRegisterDeviceToken = "/user/register_device.json";

	private const string	s_strCheckServerProgress = "/user_data_version/check_progress.json";
	private const string 	s_strValidateUpload = "/user_data_version/validate_upload.json";
	private const string 	s_strValidateDownload = "/user_data_version/validate_download.json";
	private const string	s_strGetUserDataVersion = "/user_data_version/get_version.json";
	private const string	s_strUpdateUserDataVersion = "/user_data_version/update_version.json";

	private const string 	s_strUploadCurrency = "/user/upload_currency.json";
	private const string	s_strRetrieveCurrency = "/user/download_currency.json";
	private const string	s_strUploadUserSettings = "/user_setting/upload.json";
	private const string	s_strDownloadUserSettings = "/user_setting/download.json";
	private const string	s_strUploadEventProgress = "/event_challenge_progress/upload.json";
	private const string	s_strDownloadEventProgress = "/event_challenge_progress/download.json";
	
	private const string	s_strWeeklyChallenge = "/event_challenge/retrieve.json";

	private const string	s_strShopListItems = "/item/list.json";
	private const string	s_strUserAccounts = "/user/accounts.json";

	private const string 	s_strUserProgress = "/inventory_stage/progress.json";
	private const string 	s_strUploadUserProgress = "/inventory_stage/upload_progress.json";

	private const string 	s_strUploadMiscProgress = "/miscellaneous/upload.json";
	private const string 	s_strDownloadMiscProgress = "/miscellaneous/download.json";

	private const string 	s_strGetUserChallenge = "/challenge_local/retrieve_challenges.json";
	private const string 	s_strSetUserChallenge = "/challenge_local/upload_challenges.json";

	private const string 	s_strGetUserItems = "/inventory_item/retrieve_inventory.json";
	private const string	s_strSetUserItems = "/inventory_item/create_multiple_2.json";

	private const string	s_strChallegeRandomPlayer = "/user/random.json";
	private const string	s_strCreateChallenge = "/challenge/create.json";

	private const string	s_strRetrieveCardsBoostSlot = "/card_boost_slot/retrieve.json";
	private const string	s_strUploadCardsBoostSlot = "/card_boost_slot/update.json";

	private string			m_strPlayLoad = null;

	private const string s_strLogin = "/user.json";

	private const string s_strAuth = "/user/authenticate.json";

	private const string s_strRegisterDevice = "/user/register.json";

	/// <summary>
	/// Queue of chain steps. Each step sends one tagged request, and RequestDone then runs the next
	/// step through CheckForNextProcess, so the list is consumed from the front in insertion order.
	/// </summary>
	private static List<System.Action> m_process = new List<System.Action>();

	/// <summary>
	/// Runs once when the queue empties after a successful step, then is cleared.
	/// </summary>
	private static System.Action m_processSuccessCallback = null;

	/// <summary>
	/// Runs once when a step fails while the chain is active, then is cleared.
	/// </summary>
	private static  System.Action m_processFailedCallback = null;

	/// <summary>
	/// Chain gate: CheckForNextProcess ignores every completion while this is false. PauseProcess
	/// clears it to hold the remaining steps, and StartProcess, Download and Upload set it again.
	/// </summary>
	private static bool m_bIsProcessActive = false;

	/// <summary>
	/// Busy marker for the blocking multiplayer calls, kept apart from the chain gate;
	/// IsProcessBusy reports it.
	/// </summary>
	private static ServerProcess m_serverProcess = ServerProcess.REQUEST_IDLE;

	private static SyncType m_syncType = SyncType.SYNC_DATA_NULL;

	/// <summary>
	/// Set by Login; LoginDone runs the success callback and LoginFailed runs the failure callback.
	/// </summary>
	private static System.Action m_loginSuccessCallback = null;

	private static System.Action m_loginFailedCallback = null;

	/// <summary>
	/// Set by TryToUpload, TryToDownload, TryToSync and AutoDownload, then run and cleared by
	/// UploadSuccess/DownloadSuccess or UploadFailed/DownloadFailed.
	/// </summary>
	private static System.Action m_syncSuccessCallback = null;

	private static System.Action m_syncFailedCallback = null;

	/// <summary>
	/// When true, a finished upload or restore shows a confirmation prompt. TryToSync does not set
	/// it, so a sync keeps the value left by the previous TryToUpload or TryToDownload.
	/// </summary>
	private static bool m_bWillShowSyncMessage = false;

	private static bool m_bIsManualSyncing = false;

	/// <summary>
	/// Set true only by a successful LoginUserCallback; Logout and SoftLogout clear it.
	/// </summary>
	private static bool m_bIsLogin = false;

	/// <summary>
	/// Adds force_login to the next LoginUser load. ForceLogin sets it, and a successful login
	/// clears it.
	/// </summary>
	private static bool m_bWillForceLogin = false;
	/// <summary>
	/// Chosen in Login: a manual login syncs after the chain finishes, while any other login only
	/// fetches gifts.
	/// </summary>
	private static bool m_bIsManualLogin = false;
	/// <summary>
	/// These make TryToUpload and TryToDownload go ahead on a conflict instead of opening the
	/// conflict overlay.
	/// </summary>
	private static bool m_bWillForceUpload = false;
	private static bool m_bWillForceDownload = false;

	/// <summary>
	/// Marks a sync started by LoginSuccess, so that a failed upload or restore also logs out
	/// softly.
	/// </summary>
	private static bool m_bIsSyncFromLogin = false;

	private static bool m_bIsRequestFromIAP = false;

	/// <summary>
	/// Set by TryToGetEventChallenge; the matching reply handler runs one of them once and clears
	/// it.
	/// </summary>
	private static System.Action m_eventChallengeSuccessCallback = null;
	private static System.Action m_eventChallengeFailedCallback = null;

	/// <summary>
	/// Outcome of the last ChallengePlayer or ResponseToChallenge call; both reset it to false
	/// before sending.
	/// </summary>
	public static bool ChallengeDataSent { get; set; }

	/// <summary>
	/// Set to the current UTC time only when a reply carries a new event challenge.
	/// </summary>
	public static DateTime TimeSinceLastEventChallengeCallback { get; set; }

	public static void SetDebugServer(bool p_bool)
	{
		CYVERA_ENABLE_DEBUG_SERVER = p_bool;
	}

	public static void StartServer()
	{
		// Must run before any request so that QuickWebRequest holds the base URL, key and secret
		// that SetHeaders and SendRequest rely on.
		CYVERAServer.Initialize(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? CYVERA_SERVER, CYVERA_API_KEY, CYVERA_API_SECRET);
	}

	private static void UnsetProcessBusy()
	{
		m_serverProcess = ServerProcess.REQUEST_IDLE;
	}

	private static void SetProcessBusy(ServerProcess p_eProcess)
	{
		m_serverProcess = p_eProcess;
	}

	public static bool IsProcessBusy()
	{
		// True for any state other than REQUEST_IDLE.
		return !(m_serverProcess == ServerProcess.REQUEST_IDLE);
	}

	public static bool IsLogin { get { return m_bIsLogin; } }

	public static bool IsManualSync
	{
		get { return m_bIsManualSyncing; }
		set { m_bIsManualSyncing = value; }
	}

	public static bool IsRequestFromIAP
	{
		get { return m_bIsRequestFromIAP; }
		set { m_bIsRequestFromIAP = value; }
	}

	private static void Initialize(string p_strURL, string p_strKey, string p_strSecret)
	{
		CYVERAServer.SetBaseURL(p_strURL);
		CYVERAServer.SetAPIKey(p_strKey);
		CYVERAServer.SetAPISecret(p_strSecret);
	}

	/// <summary>
	/// Marks the chain active and runs the first queued step. With an empty queue it sends nothing,
	/// so nothing later calls either chain callback.
	/// </summary>
	private static void StartProcess()
	{
		m_bIsProcessActive = true;
		if(m_process.Count > 0)
		{
			m_process[0]();
			m_process.RemoveAt(0);
		}
	}

	/// <summary>
	/// Holds the chain: queued steps and callbacks stay in place, but completions are ignored until
	/// the gate is set again.
	/// </summary>
	private static void PauseProcess()
	{
		m_bIsProcessActive = false;
	}

	/// <summary>
	/// Drops queued steps and callbacks without calling them and leaves the active flag unchanged;
	/// ForceLogin uses it before it builds a new login chain.
	/// </summary>
	private static void ResetProcess()
	{
		m_process.Clear();
		m_processSuccessCallback = null;
		m_processFailedCallback = null;
	}

	/// <summary>
	/// Called for every chain step from RequestDone. Example: after StartServerLogin, LoginUser is
	/// sent and removed from the queue. Its reply calls this with true and UpdateUser runs, then
	/// RegisterDevice runs, and the reply to that finds the queue empty and calls ProcessSuccess.
	/// </summary>
	private static void CheckForNextProcess(bool p_bIsPreviousSuccessful)
	{
		if(!m_bIsProcessActive)
		{
			return ;
		}

		if(!p_bIsPreviousSuccessful)
		{
			ProcessFailed();
			return ;
		}

		if(m_process.Count > 0)
		{
			m_process[0]();
			m_process.RemoveAt(0);
		} 
		else
		{
			ProcessSuccess();
		}
	}

	/// <summary>
	/// The queue is cleared before the callback runs, so the callback can queue a new chain. The
	/// callback field is nulled after the callback returns, so any value the callback stores there
	/// is overwritten.
	/// </summary>
	private static void ProcessSuccess()
	{
		m_bIsProcessActive = false;
		m_process.Clear ();
		if(m_processSuccessCallback != null)
		{
			m_processSuccessCallback();
			m_processSuccessCallback = null;
		}

		ServerNotificationManager.SetProcess(ServerNotificationManager.ServerProcess.PROCESS_INVALID);
	}

	/// <summary>
	/// Runs in the same order as ProcessSuccess. Any steps still queued are discarded, so a failed
	/// chain never resumes.
	/// </summary>
	private static void ProcessFailed()
	{
		m_bIsProcessActive = false;
		m_process.Clear ();
		if(m_processFailedCallback != null)
		{
			m_processFailedCallback();
			m_processFailedCallback = null;
		}

		ServerNotificationManager.SetProcess(ServerNotificationManager.ServerProcess.PROCESS_INVALID);
	}

	/// <summary>
	/// Ends a chain silently, without running either callback.
	/// </summary>
	private static void CancelProcess()
	{
		m_bIsProcessActive = false;
		m_process.Clear();
		m_processSuccessCallback = null;
		m_processFailedCallback = null;

		ServerNotificationManager.SetProcess(ServerNotificationManager.ServerProcess.PROCESS_INVALID);
	}

    /// <summary>
    /// Central completion handler for every request sent through SendRequest, dispatched by tag.
    /// After the tag-specific handler runs, the result is fed to the request queue, except for the
    /// tags below that return early. Every request that is no step of a chain returns early, so its
    /// completion neither advances nor aborts a chain that is running at the time.
    /// </summary>
    public static void RequestDone(string p_response, string p_tag, bool p_bIsSuccessful)
	{
		if(p_bIsSuccessful)
		{
			// Tags not listed here, such as update_user, register_device and the upload_* tags,
			// have no handler and go straight to CheckForNextProcess.
			switch(p_tag)
			{
				case "check_app_version":
					CheckAppVersionCallback(p_response);
				return;
				case "check_game_data_version":
					CheckGameDataVersionCallback(p_response);
				return;
				case "download_level_reward":
					DownloadLevelRewardCallback(p_response);
				break;
				case "download_star_ratings":
					DownloadStarRatingsCallback(p_response);
				break;
				case "download_packs":
					DownloadPacksCallback(p_response);
				break;
				case "download_boosts":
					DownloadBoostsCallback(p_response);
				break;
				case "download_local_challenge":
					DownloadLocalChallengeCallback(p_response);
				break;
				case "download_stadiums":
					DownloadStadiumsCallback(p_response);
				break;
				case "download_swipe_settings":
					DownloadSwipeSettingsCallback(p_response);
				break;
				case "download_rating_reward":
					DownloadRatingRewardCallback(p_response);
				return;
				case "get_event_challenge":
					GetEventChallengeCallback(p_response);
				return;
				case "validate_user":
					ValidateUserCallback(p_response);
				return;
				case "create_user":
					CreateUserCallback(p_response);
				break;
				case "login_user":
					LoginUserCallback(p_response);
				break;
				case "get_gifts":
					GetGiftsCallback(p_response);
				return;
				case "claim_gift":
					ClaimGiftCallback(p_response);
				return;
				case "try_to_upload":
					TryToUploadCallback(p_response);
				return;
				case "try_to_download":
					TryToDownloadCallback(p_response);
				return;
				case "try_to_sync":
					TryToSyncCallback(p_response);
				return;
				case "retrieve_currency":
					RetrieveCurrencyCallback(p_response);
				break;
				case "retrieve_event_progress":
					RetrieveEventProgressCallback(p_response);
				break;
				case "retrieve_local_challenge":
					RetrieveChallengeCallback(p_response);
				break;
				case "retrieve_inventory":
					RetrieveInventoryCallback(p_response);
				break;
				case "retrieve_stadium":
					RetrieveStadiumCallback(p_response);
				break;
				case "retrieve_misc":
					RetrieveMiscCallback(p_response);
				break;
				case "retrieve_user_settings":
					RetrieveUserSettingsCallback(p_response);
				break;
				case "retrieve_cards_and_boosts":
					RetrieveCardsAndBoostCallback(p_response);
				break;
				case "retrieve_user_data_version":
					RetrieveUserDataVersionCallback(p_response);
				break;
				case "update_user_data_version":
					UpdateUserDataVersionCallback(p_response);
				break;
				case "cyvera_register":
					CYVERARegisterCallback(p_response);
				return;
				case "cyvera_login":
					CYVERALoginCallback(p_response);
				return;
			}
		}
		else
		{
			// Only the tags with a listed failure handler notify the UI. A failed progress check
			// fails the upload, restore or sync it was made for. The requests that are no chain
			// step return here; a failed chain step reaches CheckForNextProcess below, which aborts
			// the chain.
			switch(p_tag)
			{
				case "try_to_upload":
					UploadFailed();
				return;
				case "try_to_download":
				case "try_to_sync":
					DownloadFailed();
				return;
				case "download_rating_reward":
				case "validate_user":
				return;
				case "check_app_version":
					CheckAppVersionFailed();
				return;
				case "check_game_data_version":
					CheckGameDataVersionFailed();
				return;
				case "get_event_challenge":
					GetEventChallengeFailed();
				return;
				case "get_gifts":
					GetGiftsFailed();
				return;
				case "claim_gift":
					ClaimGiftFailed();
				return;
				case "cyvera_register":
					CYVERARegisterFailed();
				return;
				case "cyvera_login":
					CYVERALoginFailed();
				return;
			}
		}
		// Reached by every chain-step tag, whether it is listed with break or not listed at all.
		CheckForNextProcess(p_bIsSuccessful);
	}

	public static void CheckAppVersion()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strCheckAppVersion);
		SendRequest(GetBaseURL() + s_strCheckAppVersion, "POST", GetHeaders(), "check_app_version");
	}

	/// <summary>
	/// Compares Constants.APP_VERSION with the server's version as plain strings, so "1.2" and
	/// "1.2.0" count as different. When they differ, force_update "yes" forces an update and any
	/// other non-empty value offers one. An empty value falls through to Proceed, the same as a
	/// match.
	/// </summary>
	private static void CheckAppVersionCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);
		string strVersion = Constants.APP_VERSION;
		string serverVersion = string.Empty;

		 serverVersion = jsonData["version"].ToString();

		if(string.Compare(strVersion, serverVersion) != 0)
		{
			string strUpdate = string.Empty;
			strUpdate = jsonData["force_update"].ToString();

			if(!string.IsNullOrEmpty(strUpdate))
			{
				if(strUpdate == "yes")
				{
					AppVersionHandler.ShowForceUpdate();
				}
				else
				{
					AppVersionHandler.ShowNewUpdate();
				}
				return ;
			}
		}

		AppVersionHandler.Proceed();
	}

	private static void CheckAppVersionFailed()
	{
		AppVersionHandler.FailedToCheckForUpdates();
	}

	public static void CheckGameDataVersion()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strCheckGameDataVersion);
		SendRequest(GetBaseURL() + s_strCheckGameDataVersion, "GET", GetHeaders(), "check_game_data_version");
	}

	private static void CheckGameDataVersionCallback(string p_response)
	{
		DownloadMngr.Instance.CheckGameDataVersions(p_response);
	}

	private static void CheckGameDataVersionFailed()
	{
		DownloadMngr.Instance.FailedToCheckGameData();
	}

	/// <summary>
	/// Queues one download step per key and ignores unknown keys. The steps run in the order their
	/// keys were added, and DownloadGameData must be called afterwards to start them.
	/// </summary>
	public static void AddDataToDwonloadProcess(string p_key)
	{
		switch(p_key)
		{
			case "level_rewards":
				m_process.Add(DownloadLevelReward);
			break;
			case "star_ratings":
				m_process.Add(DownloadStarRatings);
			break;
			case "packs":
				m_process.Add(DownloadPacks);
			break;
			case "boosts":
				m_process.Add(DownloadBoosts);
			break;
			case "local_challenges":
				m_process.Add(DownloadLocalChallenge);
			break;
			case "stadiums":
				m_process.Add(DownloadStadiums);
			break;
			case "swipe_settings":
				m_process.Add(DownloadSwipeSettings);
			break;
		}
	}

	/// <summary>
	/// Starts the steps queued by AddDataToDwonloadProcess. The queue must hold at least one step;
	/// otherwise no request is sent and neither callback runs.
	/// </summary>
	public static void DownloadGameData(System.Action p_successCallback, System.Action p_failedCallback)
	{
		m_processSuccessCallback = p_successCallback;
		m_processFailedCallback = p_failedCallback;

		StartProcess();

		ServerNotificationManager.SetProcess(ServerNotificationManager.ServerProcess.PROCESS_DOWNLOAD_GAME_DATA);
	}

	private static void DownloadLevelReward()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strDownloadLevelReward);
		SendRequest(GetBaseURL() + s_strDownloadLevelReward, "GET", GetHeaders(), "download_level_reward");
	}

	/// <summary>
	/// An empty level_rewards array leaves the stored data alone. Either way, the case breaks in
	/// RequestDone, so the chain still moves on to the next step.
	/// </summary>
	private static void DownloadLevelRewardCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);
		JsonData tmp = jsonData["level_rewards"];
		
		if(tmp.Count == 0)
		{
			return;
		}
		else
		{
			DownloadMngr.Instance.UpdateGameData(p_response, DataVersionKey.LEVEL_REWARDS);
		}
	}

	private static void DownloadStarRatings()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strDownloadStarRatings);
		SendRequest(GetBaseURL() + s_strDownloadStarRatings, "GET", GetHeaders(), "download_star_ratings");
	}

	/// <summary>
	/// Uses the same empty check as the level reward handler, applied to the ratings array.
	/// </summary>
	private static void DownloadStarRatingsCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);
		JsonData tmp = jsonData["ratings"];
		
		if(tmp.Count == 0)
		{
			return;
		}
		else
		{
			DownloadMngr.Instance.UpdateGameData(p_response, DataVersionKey.STAR_RATINGS);
		}
	}

	private static void DownloadPacks()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strDownloadPacks);
		SendRequest(GetBaseURL() + s_strDownloadPacks, "GET", GetHeaders(), "download_packs");
	}

	/// <summary>
	/// Same empty check, applied to the packs array.
	/// </summary>
	private static void DownloadPacksCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);
		JsonData tmp = jsonData["packs"];
		
		if(tmp.Count == 0)
		{
			return;
		}
		else
		{
			DownloadMngr.Instance.UpdateGameData(p_response, DataVersionKey.PACKS);
		}
	}

	private static void DownloadBoosts()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strDownloadBoosts);
		SendRequest(GetBaseURL() + s_strDownloadBoosts, "GET", GetHeaders(), "download_boosts");
	}

	/// <summary>
	/// Same empty check, applied to the boosts array.
	/// </summary>
	private static void DownloadBoostsCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);
		JsonData tmp = jsonData["boosts"];
		
		if(tmp.Count == 0)
		{
			return;
		}
		else
		{
			DownloadMngr.Instance.UpdateGameData(p_response, DataVersionKey.BOOSTS);
		}
	}

	private static void DownloadLocalChallenge()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strDownloadLocalChallenge);
		SendRequest(GetBaseURL() + s_strDownloadLocalChallenge, "GET", GetHeaders(), "download_local_challenge");
	}

	/// <summary>
	/// Same empty check, applied to the local_challenge array.
	/// </summary>
	private static void DownloadLocalChallengeCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);
		JsonData tmp = jsonData["local_challenge"];
		
		if(tmp.Count == 0)
		{
			return;
		}
		else
		{
			DownloadMngr.Instance.UpdateGameData(p_response, DataVersionKey.LOCAL_CHALLENGES);
		}
	}

	private static void DownloadStadiums()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strDownloadStadium);
		SendRequest(GetBaseURL() + s_strDownloadStadium, "GET", GetHeaders(), "download_stadiums");
	}

	/// <summary>
	/// Same empty check, applied to the stadiums array.
	/// </summary>
	private static void DownloadStadiumsCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);
		JsonData tmp = jsonData["stadiums"];
		
		if(tmp.Count == 0)
		{
			return;
		}
		else
		{
			DownloadMngr.Instance.UpdateGameData(p_response, DataVersionKey.STADIUMS);
		}
	}

	private static void DownloadSwipeSettings()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strDownloadSwipeSettings);
		SendRequest(GetBaseURL() + s_strDownloadSwipeSettings, "GET", GetHeaders(), "download_swipe_settings");
	}

	/// <summary>
	/// Unlike the other game data handlers, this stores the reply without checking for an empty
	/// list.
	/// </summary>
	private static void DownloadSwipeSettingsCallback(string p_response)
	{
		DownloadMngr.Instance.UpdateGameData(p_response, DataVersionKey.SWIPE_SETTINGS);
	}

	public static void DownloadRatingReward()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strDownloadRatingReward);
		SendRequest(GetBaseURL() + s_strDownloadRatingReward, "GET", GetHeaders(), "download_rating_reward");
	}

	/// <summary>
	/// coins must be an integer string; int.Parse throws on anything else, such as "10.5".
	/// </summary>
	private static void DownloadRatingRewardCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);
		int iCoins = int.Parse(jsonData["coins"].ToString());

		SaveMngr.Instance.SetRatingReward(iCoins);
	}

	/// <summary>
	/// Stores one-shot callbacks and then fetches; the reply handler decides whether success or
	/// failure runs.
	/// </summary>
	public static void TryToGetEventChallenge(System.Action p_success, System.Action p_failed)
	{
		m_eventChallengeSuccessCallback = p_success;
		m_eventChallengeFailedCallback = p_failed;

		GetEventChallenge();
	}

	public static void GetEventChallenge()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strWeeklyChallenge);
		SendRequest(GetBaseURL() + s_strWeeklyChallenge, "GET", GetHeaders(), "get_event_challenge");
	}

	/// <summary>
	/// The success callback runs before the reply is parsed, so callers hear of success even when
	/// the reply holds no challenge.
	/// </summary>
	private static void GetEventChallengeCallback(string p_response)
	{
		if(m_eventChallengeSuccessCallback != null)
		{
			m_eventChallengeSuccessCallback();
			m_eventChallengeSuccessCallback = null;
		}

		JsonData jsonData = JsonMapper.ToObject(p_response);
		
		WeeklyChallengeData weeklyChallenge = new WeeklyChallengeData();

		WeeklyChallengeData localWeeklyChallengeData = challenge.Database.Instance().GetWeeklyChallenge ();
		// An empty object means no challenge was sent, and the stored challenge is left as it is.
		if(jsonData.Count == 0)
		{
			return;
		} 

		DateTime deadline = DateTime.Parse(jsonData["ends_at"].ToString());
		
		// ends_at is the change marker. A deadline equal to the stored one means nothing is new,
		// and the stored challenge is written back unchanged.
		TimeSpan timeRemaining = deadline.Subtract(localWeeklyChallengeData.dtDeadline);
		if(timeRemaining.TotalSeconds == 0)
		{
			// challenge has not been updated
			challenge.Database.Instance().SetWeeklyChallenge(localWeeklyChallengeData, false);
			return ;
		}

		// challenge has been updated


		UserSettingsManager.Instance.IsEventDone = false;
		
		// A new challenge starts as not done, and that reset is saved before the new fields are
		// parsed.
		SaveMngr.Instance.SaveUserSettings();
		
		// Numeric fields go through Convert.ToInt32, which throws on non-numeric text after
		// IsEventDone has already been reset.
		weeklyChallenge.iUniqueID = System.Convert.ToInt32(jsonData["challenge_id"].ToString());
		weeklyChallenge.iChallengeID = System.Convert.ToInt32(jsonData["challenge_type"].ToString());
		weeklyChallenge.iTargetValue = System.Convert.ToInt32(jsonData["target"].ToString());
		weeklyChallenge.strDescription = jsonData["description"].ToString();
		weeklyChallenge.strCards = jsonData["cards"].ToString();
		weeklyChallenge.strBooster = jsonData["boosters"].ToString();
		weeklyChallenge.iCoins = System.Convert.ToInt32(jsonData["coins"].ToString());
		weeklyChallenge.iBucks = System.Convert.ToInt32(jsonData["bucks"].ToString());
		weeklyChallenge.dtDeadline = deadline;
		weeklyChallenge.dtTime = DateTime.Parse(jsonData["time"].ToString());
		
		challenge.Database.Instance().SetWeeklyChallenge(weeklyChallenge, false);
		
		challenge.Database.Instance().SaveActiveChallenges();

		TimeSinceLastEventChallengeCallback = DateTime.UtcNow;

		BaseCanvas<EventChallengeOverlay>.Instance.EventData = challenge.Database.Instance().GetWeeklyChallenge();
		// The view button is shown only for a unique ID above 0.
		bool active = BaseCanvas<EventChallengeOverlay>.Instance.EventData.iUniqueID > 0;
		BaseCanvas<EventChallengeCanvas>.Instance.ShowViewEventButton(active);
	}

	private static void GetEventChallengeFailed()
	{
		if(m_eventChallengeFailedCallback != null)
		{
			m_eventChallengeFailedCallback();
			m_eventChallengeFailedCallback = null;
		}
	}

	/// <summary>
	/// Builds a SOAP envelope for the account service. The request element is
	/// ns:identityPoint_create_request for registration or ns:identityPoint_identify_request for
	/// login. Its identification child, of type email-password, holds ns:email/ns:address and
	/// ns:password. The tag chosen here routes the reply to CYVERARegisterCallback or
	/// CYVERALoginCallback.
	/// </summary>
	public static void CYVERALoginRegister(string p_email, string p_password, CYVERAUserAction p_userAction, bool p_bWillSubscribe)
	{
		string 	strExtension = string.Empty;
		string 	strUrl = string.Empty;
		string 	strTag = string.Empty;

		switch(p_userAction)
		{
			case CYVERAUserAction.CYVERA_REGISTER:
				strExtension = "ns:identityPoint_create_request";
				strUrl = CYVERA_REGISTER_URL;
				strTag = "cyvera_register";
			break;
			case CYVERAUserAction.CYVERA_LOGIN:
				strExtension = "ns:identityPoint_identify_request";
				strUrl = CYVERA_LOGIN_URL;
				strTag = "cyvera_login";
			break;
		}

		// Prefixed names with their namespaces: the envelope Mono built from ":prefix:name" (which .NET refuses).
		const string s_strSoapNS = "http://services.registration.example/registration/types/1.6";
		XmlDocument loginXML = new XmlDocument();

		// Each element is created with both its prefix and its namespace so that OuterXml writes
		// the soapenv and ns prefixes. The xmlns attributes on the envelope declare both prefixes
		// once, at the root.
		XmlElement soapEnvelope = loginXML.CreateElement("soapenv:Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
		soapEnvelope.SetAttribute("xmlns:ns", "http://services.registration.example/registration/types/1.6");
		soapEnvelope.SetAttribute("xmlns:soapenv", "http://schemas.xmlsoap.org/soap/envelope/");

		XmlElement soapBody = loginXML.CreateElement("soapenv:Body", "http://schemas.xmlsoap.org/soap/envelope/");

		XmlElement requestNode = loginXML.CreateElement(strExtension, s_strSoapNS);

		XmlElement identificationNode = loginXML.CreateElement("ns:identification", s_strSoapNS);
		identificationNode.SetAttribute("type","email-password");

		XmlElement emailXMLNode = loginXML.CreateElement("ns:email", s_strSoapNS);

		XmlElement emailAddy = loginXML.CreateElement("ns:address", s_strSoapNS);
		// InnerText escapes characters such as & and < in the email and the password when the XML
		// is written out.
		emailAddy.InnerText = p_email;
		emailXMLNode.AppendChild(emailAddy);

		XmlElement passwordXMLNode = loginXML.CreateElement("ns:password", s_strSoapNS);
		passwordXMLNode.InnerText = p_password;

		identificationNode.AppendChild(emailXMLNode);
		identificationNode.AppendChild(passwordXMLNode);

		requestNode.AppendChild(identificationNode);

		soapBody.AppendChild(requestNode);


		// The subscription is appended to the Body next to the request element, not inside it.
		if(p_bWillSubscribe)
		{
			XmlElement subscriptionXMLNode = loginXML.CreateElement("ns:subscription", s_strSoapNS);
			XmlElement optInGroupXMLNode = loginXML.CreateElement("ns:optinGroup", s_strSoapNS);
			optInGroupXMLNode.SetAttribute("id","458");

			subscriptionXMLNode.AppendChild(optInGroupXMLNode);
			soapBody.AppendChild(subscriptionXMLNode);
		}



		soapEnvelope.AppendChild(soapBody);

		// ClearHeader drops the signed headers left by the last request, so this call carries only
		// SOAPAction and no signature or token.
		SetContentType(CYVERA_CONTENT_TYPE_XML);
		ClearHeader();
		AddHeaders("SOAPAction", strUrl);

		// The target comes from GAME_ACCOUNT_URL when that is set, otherwise from the built-in
		// service address.
		SendRequest(Environment.GetEnvironmentVariable("GAME_ACCOUNT_URL") ?? "https://secure.identity.example/pubajaxws/services/IdentityPointService", "POST", GetHeaders(), strTag, soapEnvelope.OuterXml);
	}

	private static void CYVERARegisterCallback(string p_response)
	{
		XmlDocument xmlDoc = new XmlDocument();
		// A null XmlResolver stops LoadXml from fetching external resources such as a DTD.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(p_response);
		// LastChild is taken as the root, which skips a leading XML declaration.
		XmlNode rootNode = xmlDoc.LastChild;
		string strCode = string.Empty;
		QuickTool.XMLFindElement(rootNode, "code", out strCode);
		// The outcome depends on the code value. "1" is success. "-3000" is split by its message:
		// a message starting " [Credential", leading space included, shows the validation error.
		// "-2000" is handled as a login success. Any other code, or no code, is a failed
		// registration.
		if(string.Compare(strCode, "1") == 0)
		{
			BaseCanvas<CYVERALoginOverlay>.Instance.CYVERARegistrationSuccess();
		}
		else if(string.Compare(strCode, "-3000") == 0)
		{
			string strMessage = string.Empty;
			QuickTool.XMLFindElement(rootNode, "message", out strMessage);
			bool bIsValidationError = strMessage.StartsWith(" [Credential");
			if(bIsValidationError)
			{
				BaseCanvas<CYVERALoginOverlay>.Instance.CYVERAValidationFailed();
			}
			else
			{
				BaseCanvas<CYVERALoginOverlay>.Instance.CYVERARegistrationFailed();
			}
		}
		else if(string.Compare(strCode, "-2000") == 0)
		{
			BaseCanvas<CYVERALoginOverlay>.Instance.CYVERALoginSuccess();
		}
		else
		{
			BaseCanvas<CYVERALoginOverlay>.Instance.CYVERARegistrationFailed();
		}
	}

	private static void CYVERARegisterFailed()
	{
		BaseCanvas<CYVERALoginOverlay>.Instance.CYVERARegistrationFailed();
	}

	private static void CYVERALoginCallback(string p_response)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(p_response);
		XmlNode rootNode = xmlDoc.LastChild;
		string strCode = string.Empty;
		QuickTool.XMLFindElement(rootNode, "code", out strCode);
		// Only code "1" counts as success; every other value shows the login failure.
		if(string.Compare(strCode, "1") == 0)
		{
			BaseCanvas<CYVERALoginOverlay>.Instance.CYVERALoginSuccess();
		}
		else
		{
			BaseCanvas<CYVERALoginOverlay>.Instance.CYVERALoginFailed();
		}
	}

	private static void CYVERALoginFailed()
	{
		BaseCanvas<CYVERALoginOverlay>.Instance.CYVERALoginFailed();
	}

	/// <summary>
	/// Stores the callbacks and flags, then asks the server for its saved progress.
	/// TryToUploadCallback decides from the reply whether to upload.
	/// </summary>
	public static void TryToUpload(System.Action p_successCallback = null, System.Action p_failedCallback = null, bool p_bWillShowSyncMessage = true, bool p_bWillForceUpload = false)
	{
		m_syncSuccessCallback = p_successCallback;
		m_syncFailedCallback = p_failedCallback;
		m_bWillShowSyncMessage = p_bWillShowSyncMessage;
		m_bWillForceUpload = p_bWillForceUpload;

		BaseCanvas<LoadingOverlay>.Instance.Open();

		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strCheckServerProgress);
		SendRequest(GetBaseURL() + s_strCheckServerProgress, "POST", GetHeaders(), "try_to_upload");
	}

	/// <summary>
	/// "no data" and "no conflict" upload at once. A conflict uploads only when forced; otherwise
	/// the loading overlay closes and the conflict overlay opens, and the stored sync callbacks
	/// stay set.
	/// </summary>
	private static void TryToUploadCallback(string p_response)
	{
		string strOutput = string.Empty;
		if(CheckProgress(p_response, out strOutput))
		{
			switch(strOutput)
			{
				case "no data":
					Upload();
				break;
				case "no conflict":
					Upload();
				break;
				case "conflict":
					if(m_bWillForceUpload)
					{
						Upload();
						return ;
					}

					BaseCanvas<LoadingOverlay>.Instance.Close();
					BaseCanvas<CloudConflictOverlay>.Instance.Open();
				break;
			}
		}
		else
		{
			m_syncSuccessCallback = null;
			m_syncFailedCallback = null;
			m_bWillShowSyncMessage = false;
			m_bWillForceUpload = false;

			BaseCanvas<LoadingOverlay>.Instance.Close();
		}
	}

	/// <summary>
	/// Same progress check as TryToUpload, but the reply goes to TryToDownloadCallback.
	/// </summary>
	public static void TryToDownload(System.Action p_successCallback = null, System.Action p_failedCallback = null, bool p_bWillShowSyncMessage = true, bool p_bWillForceDownload = false)
	{
		m_syncSuccessCallback = p_successCallback;
		m_syncFailedCallback = p_failedCallback;
		m_bWillShowSyncMessage = p_bWillShowSyncMessage;
		m_bWillForceDownload = p_bWillForceDownload;

		BaseCanvas<LoadingOverlay>.Instance.Open();

		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strCheckServerProgress);
		SendRequest(GetBaseURL() + s_strCheckServerProgress, "POST", GetHeaders(), "try_to_download");
	}

	/// <summary>
	/// "no data" means there is nothing to restore: a prompt opens and neither sync callback runs.
	/// "no conflict" restores at once, and a conflict restores only when forced.
	/// </summary>
	private static void TryToDownloadCallback(string p_response)
	{
		string strOutput = string.Empty;
		if(CheckProgress(p_response, out strOutput))
		{
			switch(strOutput)
			{
				case "no data":
					BaseCanvas<LoadingOverlay>.Instance.Close();
					BaseCanvas<PromptOverlay>.Instance.Open("Restore", 
					                                        "There's no backup currently stored in the server. Please try again after saving your progress.",
					                                        null);
				break;
				case "no conflict":
					Download();
				break;
				case "conflict":
					if(m_bWillForceDownload)
					{
						Download();
						return ;
					}

					BaseCanvas<LoadingOverlay>.Instance.Close();
					BaseCanvas<CloudConflictOverlay>.Instance.Open();
				break;
			}
		}
		else
		{
			m_syncSuccessCallback = null;
			m_syncFailedCallback = null;
			m_bWillShowSyncMessage = false;
			m_bWillForceDownload = false;

			BaseCanvas<LoadingOverlay>.Instance.Close();
		}
	}

	public static void TryToSync(System.Action p_successCallback, System.Action p_failedCallback)
	{
		m_syncSuccessCallback = p_successCallback;
		m_syncFailedCallback = p_failedCallback;

		BaseCanvas<LoadingOverlay>.Instance.Open();
		
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strCheckServerProgress);
		SendRequest(GetBaseURL() + s_strCheckServerProgress, "POST", GetHeaders(), "try_to_sync");
	}

	/// <summary>
	/// Used after a manual login. "no data" uploads local progress to the new account, and "no
	/// conflict" counts as a finished restore without downloading. A conflict asks the player
	/// first: yes opens the conflict overlay, and no shows the account prompt that ends in
	/// SoftLogout.
	/// </summary>
	private static void TryToSyncCallback(string p_response)
	{
		string strOutput = string.Empty;
		if(CheckProgress(p_response, out strOutput))
		{
			switch(strOutput)
			{
				case "no data":
					Upload();
				break;
				case "no conflict":
					DownloadSuccess();
				break;
				case "conflict":
					BaseCanvas<ConfirmationOverlay>.Instance.Open("Log In", 
					                                        "The account you are trying to log in has pre-existing game progress. Your current game progress may be lost, would you like to continue?",
					                                        new System.Action(ShowConflictPrompt),
					                                        new System.Action(ShowAccountPrompt),
					                                        false);
					BaseCanvas<LoadingOverlay>.Instance.Close();
				break;
			}
		}
	}

	/// <summary>
	/// Writes a verdict to p_output. The verdict is "no data" unless result is "data exist".
	/// Otherwise it is "conflict" if coins, bucks, stadium, game or owned card count differ from
	/// the local values, and "no conflict" if all match. On a conflict, both sides are written to
	/// the conflict overlay first.
	/// </summary>
	private static bool CheckProgress(string p_response, out string p_output)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);

		string result = jsonData["result"].ToString();

		if(result.CompareTo("data exist") == 0)
		{
			int serverCoins = int.Parse(jsonData["coins"].ToString());
			int serverBucks = int.Parse(jsonData["bucks"].ToString());
			int serverStadium = int.Parse(jsonData["stadium"].ToString());
			int serverGame = int.Parse(jsonData["game"].ToString());
			// Stadium numbers are 1-based. A server stadium of 2 and game of 3 give
			// STADIUM_NAME[1] + " - Game 3", and a stadium of 0 would index -1.
			string serverStadiumText = Constants.STADIUM_NAME[serverStadium - 1] + " - Game " + serverGame;
			int serverCards = int.Parse(jsonData["cards"].ToString());
			string dateString = jsonData["date"].ToString();
			DateTime serverDate = DateTime.Parse(dateString);
			// The server date is shown in local time.
			DateTime convertDate = serverDate.ToLocalTime();

			int localCoins = NonMonoManager<PlayerDataMngr>.Instance.Coins;
			int localBucks = NonMonoManager<PlayerDataMngr>.Instance.Bucks;
			int localCards = card.Database.Instance().GetNumCardsOwned();
			LatestGameProgress latestProg = SaveMngr.Instance.GetLatestProgress();
			string localStadiumText = Constants.STADIUM_NAME[latestProg.iStadium - 1] + " - Game " + latestProg.iGame;
			// The local side shows the current time, not the time of the last save.
			DateTime localDate =DateTime.Now;

			if(serverCoins != localCoins || serverBucks != localBucks 
			   || serverStadium != latestProg.iStadium || serverGame != latestProg.iGame || serverCards != localCards)
			{
				BaseCanvas<CloudConflictOverlay>.Instance.SetServerContent(convertDate.ToString(), serverStadiumText, serverCards, serverCoins, serverBucks);
				BaseCanvas<CloudConflictOverlay>.Instance.SetLocalData(localDate.ToString(), localStadiumText, localCards, localCoins, localBucks);

				p_output = "conflict";
			}
			else
			{
				p_output = "no conflict";
			}
		}
		else
		{
			p_output = "no data";
		}

		return true;
	}

	public static void ValidateUser()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
	
		// Sends nothing when no Facebook ID is linked. The load is form-encoded with the JSON in a
		// data field, for example data={"facebook_id":"123"}.
		string fbID = SaveMngr.Instance.GetFacebookLinkedID();
		string load = string.Empty;
		
		if(!string.IsNullOrEmpty(fbID))
		{
			load = "data={\"facebook_id\":\"" + fbID + "\"}";
		}
		else
		{
			return ;
		}
		
		SetLoad(load);
		SetHeaders(s_strValidateUser);
		SendRequest(GetBaseURL() + s_strValidateUser, "POST", GetHeaders(), "validate_user", GetLoad());
	}

	private static void ValidateUserCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);
		string status = jsonData["status"].ToString();

		// For "registered", the stored user ID and uuid are replaced and the three-step login
		// chain starts. Any other status puts CreateUser in front of that chain.
		if(status.CompareTo("registered") == 0)
		{
			SaveMngr.Instance.UserID = int.Parse( jsonData["user_id"].ToString() );
			SaveMngr.Instance.ReefUUID = jsonData["uuid"].ToString();

			StartServerLogin();
		}
		else
		{
			StartServerCreateLogin();
		}
	}

	private static void StartServerLogin()
	{
		// Order matters here: LoginUser stores the auth token that SetHeaders then adds to
		// UpdateUser and RegisterDevice.
		m_process.Add(LoginUser);
		m_process.Add(UpdateUser);
		m_process.Add(RegisterDevice);

		m_processSuccessCallback = LoginSuccess;
		m_processFailedCallback = LoginFailed;

		StartProcess();
	}
	 
	private static void StartServerCreateLogin()
	{
		// CreateUser stores the uuid that LoginUser hashes, so it must run first.
		m_process.Add(CreateUser);
		m_process.Add(LoginUser);
		m_process.Add(UpdateUser);
		m_process.Add(RegisterDevice);

		m_processSuccessCallback = LoginSuccess;
		m_processFailedCallback = LoginFailed;

		StartProcess();
	}

	public static void CreateUser()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		
		string fbID = SaveMngr.Instance.GetFacebookLinkedID();
		string load = string.Empty;
		
		if(!string.IsNullOrEmpty(fbID))
		{
			load = "user={\"facebook_id\":\"" + fbID + "\"}";
		}
		else
		{
			return ;
		}
		
		SetLoad(load);
		SetHeaders(s_strCreateUser);
		SendRequest(GetBaseURL() + s_strCreateUser, "POST", GetHeaders(), "create_user", GetLoad());
	}

	private static void CreateUserCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);

		// Replaces the stored uuid and user ID for LoginUser to use.
		SaveMngr.Instance.ReefUUID = jsonData["uuid"].ToString();
		SaveMngr.Instance.UserID = int.Parse(jsonData["user_id"].ToString());

	}

	public static void LoginUser()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);

		string load = string.Empty;
		load = "user={";

		string uuid = string.Empty;
		// Sends the SHA-256 of the stored uuid from QuickTool.Sha256 together with the device ID.
		uuid = QuickTool.Sha256(SaveMngr.Instance.ReefUUID);

		string deviceID = QuickTool.GetDeviceID();

		load += "\"uuid\":\"" + uuid + "\",\"device_id\":\"" + deviceID + "\"";

		if(m_bWillForceLogin)
		{
			// Added only when forcing. The bool is concatenated as text, which gives
			// ,"force_login":"True".
			load += ",\"force_login\":\"" + m_bWillForceLogin + "\"";
		}

		load += "}";

		SetLoad(load);
		SetHeaders(s_strLoginUser);
		SendRequest(GetBaseURL() + s_strLoginUser, "POST", GetHeaders(), "login_user", GetLoad());
	}

	private static void LoginUserCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);
		// An error reply means the account is active on another device. The chain is paused rather
		// than failed so the remaining steps stay queued while the prompt is open. The player
		// either forces a new login, or declines, which fails the paused chain and logs out softly.
		if(jsonData.Keys.Contains("error"))
		{
			PauseProcess();

			BaseCanvas<LoadingOverlay>.Instance.Close();
			BaseCanvas<ConfirmationOverlay>.Instance.Open("Server", 
			                                              "You are still logged on to another device. If you continue, you will be logged off on that device. Proceed?",
			                                              ForceLogin, delegate() { ProcessFailed(); SoftLogout(); }, false);
			return ;
		}

		// SetHeaders adds the token stored here to every later signed request, including
		// UpdateUser and RegisterDevice in this chain.
		SaveMngr.Instance.ReefUUID = jsonData["uuid"].ToString();
		SaveMngr.Instance.ReefToken = jsonData["authtoken"].ToString();

		m_bIsLogin = true;
		m_bWillForceLogin = false;
	}

	/// <summary>
	/// Sends the linked Facebook ID and the username; empty values are sent as empty strings.
	/// </summary>
	public static void UpdateUser()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);

		string strID = SaveMngr.Instance.GetFacebookLinkedID();
		string strName = SaveMngr.Instance.GetUsername();

		strID = string.Compare(strID, string.Empty) != 0 ? strID : string.Empty;
		strName = string.Compare(strName, string.Empty) != 0 ? strName : string.Empty;

		string load = string.Empty;

		load = "user={\"facebook_id\":\"" + strID + "\",\"first_name\":\"" + strName + "\"}";

		SetLoad(load);
		SetHeaders(s_strUpdateUser);
		SendRequest(GetBaseURL() + s_strUpdateUser, "POST", GetHeaders(), "update_user", GetLoad());
	}

	private static void UpdateUserCallback(string p_response)
	{
		// NOTHING TO DO HERE
	}

	public static void RegisterDevice()	// this is for push notification
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);

		string strDevID = QuickTool.GetDeviceID();

		string strDevToken = string.Empty;

		int bCanPush = strDevToken != null ? 1 : 0;

		string deviceIdPair = "\"device_id\":\"" + strDevID + "\"";
		string pushTokenPair = "\"push_token\":\"" + strDevToken + "\"";
		string canPushPair = "\"can_receive_push\":\"" + bCanPush + "\"";
		// The platform value is always android.
		string platformPair = "\"platform\":\"android\"";

		string load = string.Empty;
		load = "device={" + deviceIdPair + "," 
							+ pushTokenPair + "," 
							+ canPushPair + ","
							+ platformPair + "}";

		SetLoad(load);
		SetHeaders(s_strRegisterDeviceToken);
		SendRequest(GetBaseURL() + s_strRegisterDeviceToken, "POST", GetHeaders(), "register_device", GetLoad());
	}

	private static void RegisterDeviceCallback(string p_response)
	{
		// NOTHING TO DO HERE
	}

	/// <summary>
	/// An open Facebook session skips straight to FBLoginSuccessCallback; otherwise the Facebook
	/// login's callbacks carry the flow on. The loading overlay opened here is closed by whichever
	/// end the flow reaches.
	/// </summary>
	public static void Login(System.Action p_loginSuccessCallback = null, System.Action p_loginFailedCallback = null, bool p_bIsManualLogin = true)
	{
		m_bIsManualLogin = p_bIsManualLogin;

		BaseCanvas<LoadingOverlay>.Instance.Open();

		m_loginSuccessCallback = p_loginSuccessCallback;
		m_loginFailedCallback = p_loginFailedCallback;

		if(CYVERAFacebookMngr.Instance().IsUserFBLogIn())
		{
			FBLoginSuccessCallback();
			return ;
		}

		CYVERAFacebookMngr.LoginSuccessCallback = FBLoginSuccessCallback;
		CYVERAFacebookMngr.LoginFailedCallback = FBLoginFailedCallback;

		CYVERAFacebookMngr.Instance().Login();
	}

	/// <summary>
	/// Called from the logged-on-elsewhere prompt. The paused chain is discarded and a fresh one is
	/// built from ValidateUser, and the force flag stays set until LoginUserCallback succeeds.
	/// </summary>
	public static void ForceLogin()
	{
		BaseCanvas<LoadingOverlay>.Instance.Open();
		ServerNotificationManager.SetProcess(ServerNotificationManager.ServerProcess.PROCESS_LOGIN);
		m_bWillForceLogin = true;

		ResetProcess();
		ValidateUser();
	}

	/// <summary>
	/// Success callback of the login chain. A manual login syncs with LoginDone and LoginCancelled
	/// as its sync callbacks, while an automatic login only fetches gifts.
	/// </summary>
	public static void LoginSuccess()
	{
		if(m_bIsManualLogin)
		{
			m_bIsSyncFromLogin = true;

			TryToSync(LoginDone, LoginCancelled);
		}
		else
		{
			GetGifts();
		}

		//reset the "last clicked" time for sync offer
		Profile.SetSyncOfferTickCount(0);
	}

	/// <summary>
	/// Failure callback of the login chain. It also ends the Facebook session, so the next Login
	/// starts again from the Facebook step.
	/// </summary>
	public static void LoginFailed()
	{
		CYVERAFacebookMngr.Instance().Logout();

		if(m_loginFailedCallback != null)
		{
			m_loginFailedCallback();
			m_loginFailedCallback = null;
		}

		BaseCanvas<LoadingOverlay>.Instance.Close();
	}

	private static void LoginDone()
	{
		if(m_loginSuccessCallback != null)
		{
			m_loginSuccessCallback();
			m_loginSuccessCallback = null;
		}

		//reset the "last clicked" time for sync offer
		Profile.SetSyncOfferTickCount(0);

		BaseCanvas<LoadingOverlay>.Instance.Close();

		// Runs last, after the caller's callback and the overlay close.
		SaveMngr.Instance.CheckIfWillReload();
	}

	/// <summary>
	/// Sync failure after login: only the success callback is dropped.
	/// </summary>
	private static void LoginCancelled()
	{
		m_loginSuccessCallback = null;
	}

	public static void FBLoginSuccessCallback()
	{
		ServerNotificationManager.SetProcess(ServerNotificationManager.ServerProcess.PROCESS_LOGIN);

		ValidateUser();
	}

	public static void FBLoginFailedCallback()
	{
		BaseCanvas<LoadingOverlay>.Instance.Close();

		BaseCanvas<PromptOverlay>.Instance.Open("Facebook", "There was a problem logging in to Facebook. Please try again later.", null);
	}

	public static void GetGifts()
	{
		// Only SetHeaders is called here, so the content type is whatever the previous request
		// set.
		SetHeaders(s_strRetrieveGifts);
		SendRequest(GetBaseURL() + s_strRetrieveGifts, "POST", GetHeaders(), "get_gifts");
	}

	private static void GetGiftsCallback(string p_response)
	{
		GiftManager.Instance.StoreGifts(p_response);
	}

	private static void GetGiftsFailed()
	{
		GiftManager.Instance.FetchFailed();
	}

	public static void ClaimGift(int p_giftID)
	{
		string load = string.Empty;

		// The ID is sent as a quoted string, for example gift={"gift_id":"42"}.
		load = "gift={\"gift_id\":\"" + p_giftID + "\"}";
	
		SetLoad(load);
		SetHeaders(s_strClaimGift);
		SendRequest(GetBaseURL() + s_strClaimGift, "POST", GetHeaders(), "claim_gift", GetLoad());
	}

	private static void ClaimGiftCallback(string p_response)
	{
		GiftManager.Instance.ClaimSuccess();
	}

	private static void ClaimGiftFailed()
	{
		GiftManager.Instance.ClaimFailed();
	}

	private static void RetrieveCurrency()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strRetrieveCurrency);
		SendRequest(GetBaseURL() + s_strRetrieveCurrency, "POST", GetHeaders(), "retrieve_currency");
	}

	private static void RetrieveCurrencyCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);

		// Values are parsed as float and truncated, so "12.7" becomes 12. ForceSet then replaces
		// the local balances.
		int iCoins = (int) float.Parse(jsonData["coins"].ToString());
		int iBucks = (int) float.Parse(jsonData["bucks"].ToString());

		NonMonoManager<PlayerDataMngr>.Instance.ForceSetCoins(iCoins);
		NonMonoManager<PlayerDataMngr>.Instance.ForceSetBucks(iBucks);
	}

	private static void RetrieveEventProgress()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strDownloadEventProgress);
		SendRequest(GetBaseURL() + s_strDownloadEventProgress, "POST", GetHeaders(), "retrieve_event_progress");
	}

	private static void RetrieveEventProgressCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);

		int iValue = int.Parse(jsonData["progress_value"].ToString());

		challenge.Database.Instance().SetEventChallengeProgress(iValue);
	}

	private static void RetrieveChallenge()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strGetUserChallenge);
		SendRequest(GetBaseURL() + s_strGetUserChallenge, "GET", GetHeaders(), "retrieve_local_challenge");
	}

	private static void RetrieveChallengeCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);

		// The array position i is the slot passed to SetActiveChallenges.
		for (int i = 0; i < jsonData.Count; ++i)
		{
			JsonData tmpJson = jsonData[i];
			
			CYVERAServerFetchData.ServerChallengeProgress serverChallenge = new CYVERAServerFetchData.ServerChallengeProgress ();
			serverChallenge.iChallengeID = Convert.ToInt32(tmpJson["challenge_number"].ToString());
			serverChallenge.iCurValue = Convert.ToInt32(tmpJson["value"].ToString());
			challenge.Database.Instance().SetActiveChallenges(serverChallenge.iChallengeID, serverChallenge.iCurValue, i);
		}
	}

	private static void RetrieveInventory()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strGetUserItems);
		SendRequest(GetBaseURL() + s_strGetUserItems, "GET", GetHeaders(), "retrieve_inventory");
	}

	private static void RetrieveInventoryCallback(string p_response)
	{
		// Clears both databases and the save's card and booster lists, then rebuilds them. A card
		// row adds one copy per unit, so quantity 3 calls AddCards three times and quantity 0 adds
		// none. A row with any other context is a boost, added with its quantity in a single call.
		card.Database.Instance().ClearCards();
		boost.Database.Instance().ClearBoosts();

		JsonData jsonData = JsonMapper.ToObject(p_response);

		SaveMngr.Instance.GetCards().Clear();
		SaveMngr.Instance.GetBoosters().Clear();

		for (int i = 0; i < jsonData.Count; ++i)
		{
			JsonData tmpJson = jsonData[i];
			if(string.Compare(tmpJson["context"].ToString(), "card") == 0)
			{
				int iQuantity = System.Convert.ToInt32(tmpJson["quantity"].ToString());
				for(int r = 1; r <= iQuantity; r++)
				{
					SaveMngr.Instance.AddCards(System.Convert.ToInt32(tmpJson["item_id"].ToString()));
				}
			}
			else
			{
				boost.Database.Instance().AddAnotherCopy(System.Convert.ToInt32(tmpJson["item_id"].ToString()), System.Convert.ToInt32(tmpJson["quantity"].ToString()));
			}
		}
	}

	private static void RetrieveStadium()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strUserProgress);
		SendRequest(GetBaseURL() + s_strUserProgress, "POST", GetHeaders(), "retrieve_stadium");
	}

	private static void RetrieveStadiumCallback(string p_response)
	{
		List<string> listScorePerGame = new List<string>();
		List<string> listDistancePerGame = new List<string>();
		List<bool> aIsUnlock = new List<bool>();

		JsonData jsonData = JsonMapper.ToObject(p_response);
		// Every row is parsed before saved data is touched, so a row that fails to parse leaves
		// progress unchanged. An empty array returns before ResetProgress runs.
		if(jsonData.Count <= 0) return;

		for(int i = 0; i < jsonData.Count; i++)
		{
			JsonData tempJson = jsonData[i];

			int iStageID = Convert.ToInt32(tempJson["stage_id"].ToString());

			string strScorePerGame = tempJson["score_per_game"].ToString();
			string strDistPerGame = tempJson["distance_per_game"].ToString();
			bool bIsUnlock = bool.Parse(tempJson["is_unlock"].ToString());

			listScorePerGame.Add(strScorePerGame);
			listDistancePerGame.Add(strDistPerGame);
			aIsUnlock.Add(bIsUnlock);
		}
		
		SaveMngr.Instance.ResetProgress();

		for(int i = 0; i < listScorePerGame.Count; i++)
		{
			// The stadium number is the row's position plus one, not its stage_id, and the r-th
			// score is game r+1.
			int tempStadium = i + 1;
			bool tempUnlock = aIsUnlock[i];


			List<int> aScores = QuickTool.ConvertToIntList(listScorePerGame[i]);
			List<int> aDistances = QuickTool.ConvertToIntList(listDistancePerGame[i]);

			for(int r = 0; r < aScores.Count; r++)
			{
				// Each distance list must be at least as long as its score list.
				int iDistance = aDistances[r];
				int iScore = aScores[r];

				int tempPlay = r + 1;

				// Without a GameMngr no stars can be computed and the stadium is not written, even
				// though ResetProgress has already run.
				if(NonMonoManager<GameMngr>.Instance != null)
				{
					int tempStar = NonMonoManager<GameMngr>.Instance.GetStars(tempStadium, tempPlay, iScore);
					SaveMngr.Instance.SetStadium(tempStadium, tempPlay, iScore, iDistance, tempStar, tempUnlock);
				}
			}
		}
	}

	private static void RetrieveMisc()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strDownloadMiscProgress);
		SendRequest(GetBaseURL() + s_strDownloadMiscProgress, "POST", GetHeaders(), "retrieve_misc");
	}

	private static void RetrieveMiscCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);

		for(int i = 0; i < jsonData.Count; i++ )
		{
			JsonData tempData = jsonData[i];

			// Only stadium_notified and stadium_claimed are read; all other keys are ignored.
			if(tempData["property_key"].ToString() == "stadium_notified")
			{
				SaveMngr.Instance.StadiumNotified = int.Parse(tempData["property_value"].ToString());
			}
			else if(tempData["property_key"].ToString() == "stadium_claimed")
			{
				SaveMngr.Instance.StadiumClaimed = int.Parse(tempData["property_value"].ToString());
			}
		}
	}

	private static void RetrieveUserSettings()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strDownloadUserSettings);
		SendRequest(GetBaseURL() + s_strDownloadUserSettings, "POST", GetHeaders(), "retrieve_user_settings");
	}

	private static void RetrieveUserSettingsCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);
		
		UserSettingsManager.Instance.ConvertFromJSON(jsonData);
	}

	private static void RetrieveCardsAndBoost()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strRetrieveCardsBoostSlot);
		SendRequest(GetBaseURL() + s_strRetrieveCardsBoostSlot, "POST", GetHeaders(), "retrieve_cards_and_boosts");
	}

	private static void RetrieveCardsAndBoostCallback(string p_response)
	{
		// An empty reply changes nothing. Otherwise everything is unequipped first and re-equipped
		// only when slots is non-empty, so an empty slots value leaves every slot empty.
		if(string.IsNullOrEmpty(p_response))
		{
			return ;
		}
		JsonData jsonData = JsonMapper.ToObject(p_response);

		if(jsonData.Count < 1 || jsonData == null)
		{
			return ;
		}

		// unequip all cards first

		boost.Database.Instance().UnequipCurrentBoost();
		SaveMngr.Instance.UnequipCards();

		if(!string.IsNullOrEmpty(jsonData["slots"].ToString()))
		{
			int iSlots = int.Parse(jsonData["slots"].ToString());	

			int iCard1 = int.Parse(jsonData["slot1"].ToString());
			int iCard2 = int.Parse(jsonData["slot2"].ToString());
			int iCard3 = int.Parse(jsonData["slot3"].ToString());

			int iBoost = int.Parse(jsonData["boost_slot"].ToString());

			// save the result

			SaveMngr.Instance.SetCardSlots(iSlots);
			SaveMngr.Instance.EquipCard(0, iCard1);
			SaveMngr.Instance.EquipCard(1, iCard2);
			SaveMngr.Instance.EquipCard(2, iCard3);
			SaveMngr.Instance.EquipBooster(iBoost);
		}
	}

	private static void RetrieveUserDataVersion()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strGetUserDataVersion);
		SendRequest(GetBaseURL() + s_strGetUserDataVersion, "POST", GetHeaders(), "retrieve_user_data_version");
	}

	private static void RetrieveUserDataVersionCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);
		
		string dataVersion = jsonData["version"].ToString();

		// The server's data version replaces the local one.
		SaveMngr.Instance.DataVersion = dataVersion;
	}

	public static void Download()
	{
		// Restore chain. RetrieveCardsAndBoost runs after RetrieveInventory, which clears and
		// rebuilds the owned cards and boosts that the slots refer to, and the data version is
		// read last. Steps are appended to m_process, which ProcessSuccess and ProcessFailed leave
		// empty.
		ServerNotificationManager.SetProcess(ServerNotificationManager.ServerProcess.PROCESS_DOWNLOAD_USER_DATA);

		m_bIsProcessActive = true;

		
		m_process.Add(RetrieveCurrency);
		m_process.Add(RetrieveEventProgress);
		m_process.Add(RetrieveChallenge);
		m_process.Add(RetrieveInventory);
		m_process.Add(RetrieveStadium);
		m_process.Add(RetrieveMisc);
		m_process.Add(RetrieveUserSettings);
		m_process.Add(RetrieveCardsAndBoost);
		m_process.Add(RetrieveUserDataVersion);
		
		m_processSuccessCallback = DownloadSuccess;
		m_processFailedCallback = DownloadFailed;
		
		StartProcess ();
	}

	public static void DownloadSuccess()
	{
		// When a message is shown, closing it reloads the scene. The save is written before the
		// sync callback runs.
		if(m_bWillShowSyncMessage)
		{
			BaseCanvas<PromptOverlay>.Instance.Open("Sync Successful", "Your progress was successfully restored.", ReloadScene);
		}

		SaveMngr.Instance.Save();

		m_bIsSyncFromLogin = false;
		m_bIsManualSyncing = false;

		if(m_syncSuccessCallback != null)
		{
			m_syncSuccessCallback();
			m_syncSuccessCallback = null;
		}
		
		BaseCanvas<LoadingOverlay>.Instance.Close();
	}

	public static void DownloadFailed()
	{
		// A failed restore that was started from login also logs out softly.
		if(m_bIsSyncFromLogin)
		{
			SoftLogout();
		}

		m_bIsSyncFromLogin = false;
		m_bIsManualSyncing = false;
		
		if(!m_bIsSyncFromLogin)
		{
			BaseCanvas<LoadingOverlay>.Instance.Close();
		}
		if(m_syncFailedCallback != null)
		{
			m_syncFailedCallback();
			m_syncFailedCallback = null;
		}
	}

	private static void UploadCurrency()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);

		string load = string.Empty;

		// The load is numeric JSON, for example data={"coins":120,"bucks":5}.
		load = string.Concat(new object[]
		                {
							"data={\"coins\":",
			                NonMonoManager<PlayerDataMngr>.Instance.Coins,
							",\"bucks\":",
			                NonMonoManager<PlayerDataMngr>.Instance.Bucks,
			                "}"
			            });

		SetLoad(load);
		SetHeaders(s_strUploadCurrency);
		SendRequest(GetBaseURL() + s_strUploadCurrency, "POST", GetHeaders(), "upload_currency", GetLoad());
	}

	private static void UploadEventProgress()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);

		SetLoad(challenge.Database.Instance().ConvertEventProgressToJson());
		SetHeaders(s_strUploadEventProgress);
		SendRequest(GetBaseURL() + s_strUploadEventProgress, "POST", GetHeaders(), "upload_event_progress", GetLoad());
	}

	private static void UploadBoost()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strSetUserItems);
		// Boosts and cards go to the same endpoint; the context passed to ConvertCardsToJson tells
		// them apart.
		SetLoad(CYVERAServerFetchData.ConvertCardsToJson(SaveMngr.Instance.GetBoosters(), CYVERAServerFetchData.CardContext.eBOOSTER));
		SendRequest(GetBaseURL() + s_strSetUserItems, "POST", GetHeaders(), "upload_boost", GetLoad());
	}

	private static void UploadCards()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strSetUserItems);
		SetLoad(CYVERAServerFetchData.ConvertCardsToJson(SaveMngr.Instance.GetCards(), CYVERAServerFetchData.CardContext.eCARD));
		SendRequest(GetBaseURL() + s_strSetUserItems, "POST", GetHeaders(), "upload_cards", GetLoad());
	}

	private static void UploadStadium()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetLoad(SaveMngr.Instance.ConvertStageProgToJson());
		SetHeaders(s_strUploadUserProgress);
		SendRequest(GetBaseURL() + s_strUploadUserProgress, "POST", GetHeaders(), "upload_stadium", GetLoad());
	}

	private static void UploadMisc()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetLoad(SaveMngr.Instance.MiscProgress());
		SetHeaders(s_strUploadMiscProgress);
		SendRequest(GetBaseURL() + s_strUploadMiscProgress, "POST", GetHeaders(), "upload_misc", GetLoad());
	}

	private static void UploadUserSettings()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetLoad(UserSettingsManager.Instance.ConvertToJSON());
		SetHeaders(s_strUploadUserSettings);
		SendRequest(GetBaseURL() + s_strUploadUserSettings, "POST", GetHeaders(), "upload_user_settings", GetLoad());
	} 

	private static void UpdateSlots()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strUploadCardsBoostSlot);

		int iCard1 = SaveMngr.Instance.GetEquipCard(0);
		int iCard2 = SaveMngr.Instance.GetEquipCard(1);
		int iCard3 = SaveMngr.Instance.GetEquipCard(2);
		int iBoost = SaveMngr.Instance.GetEquipBooster();

		// The slot count and equipped IDs are sent as numbers, for example data={"slots":3,
		// "slot1":7, "slot2":0, "slot3":0, "boost_slot":2}.
		string dataLoad = "data={\"slots\":" + SaveMngr.Instance.GetCardSlots() 
						+ ", \"slot1\":" + iCard1 
						+ ", \"slot2\":" + iCard2 
						+ ", \"slot3\":" + iCard3 
						+ ", \"boost_slot\":" + iBoost + "}";

		SetLoad(dataLoad);
		SendRequest(GetBaseURL() + s_strUploadCardsBoostSlot, "POST", GetHeaders(), "update_slots", GetLoad());
	}

	private static void UpdateUserDataVersion()
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders(s_strUpdateUserDataVersion);
		SendRequest(GetBaseURL() + s_strUpdateUserDataVersion, "POST", GetHeaders(), "update_user_data_version");
	}

	private static void UpdateUserDataVersionCallback(string p_response)
	{
		JsonData jsonData = JsonMapper.ToObject(p_response);

		SaveMngr.Instance.DataVersion = jsonData["version"].ToString();
	}

	public static void Upload()
	{
		// Backup chain. UpdateUserDataVersion runs last, so the server's version is bumped only
		// after every upload step has succeeded, and its reply becomes the local DataVersion.
		ServerNotificationManager.SetProcess(ServerNotificationManager.ServerProcess.PROCESS_UPLOAD_USER_DATA);

		m_bIsProcessActive = true;

		m_process.Add(UploadCurrency);
		m_process.Add(UploadEventProgress);
		m_process.Add(UploadBoost);
		m_process.Add(UploadCards);
		m_process.Add(UploadStadium);
		m_process.Add(UploadMisc);
		m_process.Add(UploadUserSettings);
		m_process.Add(UpdateSlots);
		m_process.Add(UpdateUserDataVersion);

		m_processSuccessCallback = UploadSuccess;
		m_processFailedCallback = UploadFailed;

		StartProcess();
	}

	public static void UploadSuccess()
	{
		// Unlike DownloadSuccess, this closes the loading overlay only when a message is shown,
		// and it saves nothing locally.
		if(m_bWillShowSyncMessage)
		{
			BaseCanvas<CloudOverlay>.Instance.Close();
			BaseCanvas<LoadingOverlay>.Instance.Close();
			BaseCanvas<PromptOverlay>.Instance.Open("Sync Successful", "Your progress was successfully backed up.", null);
		}

		m_bIsSyncFromLogin = false;
		m_bIsManualSyncing = false;

		if(m_syncSuccessCallback != null)
		{
			m_syncSuccessCallback();
			m_syncSuccessCallback = null;
		}
	}

	public static void UploadFailed()
	{
		// Also the failure path when the progress check sent by TryToUpload fails.
		if (m_bIsSyncFromLogin) {
			SoftLogout ();
		}

		m_bIsSyncFromLogin = false;
		m_bIsManualSyncing = false;

		BaseCanvas<LoadingOverlay>.Instance.Close();

		if(m_syncFailedCallback != null)
		{
			m_syncFailedCallback();
			m_syncFailedCallback = null;
		}
	}

	/// <summary>
	/// Logout from the game.
	/// </summary>
	public static void TryToLogout()
	{
		// The upload is forced and silent. Logout runs only as the success callback, so a failed
		// upload leaves the player logged in.
		TryToUpload(Logout, null, false, true);	// logout without any prompt
	}
	/// <summary>
	/// Logout from the game.
	/// </summary>
	public static void Logout()
	{
		BaseCanvas<LoadingOverlay>.Instance.Close();
		
		m_bIsLogin = false;
		
		CYVERAFacebookMngr.Instance().Logout();
		
		// Unlike SoftLogout, this wipes local progress and reloads the scene.
		SaveMngr.Instance.ResetAllProgress();
		
		GameLoopMngr.Instance.ReloadScreen();
	}

	/// <summary>
	/// Keeps local progress and clears only the session, the settings page and the stored gifts.
	/// </summary>
	public static void SoftLogout()
	{
		m_bIsLogin = false;

		CYVERAFacebookMngr.Instance().Logout();

		BaseCanvas<SettingsOverlay>.Instance.RefreshPage();

		GiftManager.Instance.DeleteGifts();
	}

	public static void CheckUpdates(System.Action p_callback)
	{
		BaseCanvas<LoadingOverlay>.Instance.Open();

		// RetrieveMultiplayerChallenges reads its reply at once, while the reply to GetGifts is
		// handled in RequestDone. The callback and the overlay close follow both calls.
		RetrieveMultiplayerChallenges();
		GetGifts();

		if(p_callback != null)
		{
			p_callback();
		}
		BaseCanvas<LoadingOverlay>.Instance.Close();
	}

	/// <summary>
	/// The server side was chosen in the conflict overlay: restore, then reload the scene through
	/// the sync success callback.
	/// </summary>
	public static void AutoDownload()
	{
		BaseCanvas<CloudConflictOverlay>.Instance.Close();
		BaseCanvas<LoadingOverlay>.Instance.Open();
		m_syncSuccessCallback = ReloadScene;
		CYVERAServer.Download();
	}

	public static void ReloadScene()
	{
		GameLoopMngr.Instance.ReloadScreen();
	}

	public static void ShowConflictPrompt()
	{
		BaseCanvas<CloudConflictOverlay>.Instance.Open();
	}

	public static void ShowAccountPrompt()
	{
		BaseCanvas<PromptOverlay>.Instance.Open("Server", "If you would like to continue with current data, then please link to a fresh Facebook account.", SoftLogout);
	}

	/// <summary>
	/// The local side was chosen: back up, keeping the sync callbacks set by the call that found
	/// the conflict.
	/// </summary>
	public static void AutoUpload()
	{
		BaseCanvas<CloudConflictOverlay>.Instance.Close();
		BaseCanvas<LoadingOverlay>.Instance.Open();
		CYVERAServer.Upload();
	}

	public static void SendMessage(int p_iPlayer, CYVERA_MATCH_CONDITION p_eType)
	{
		string url = string.Empty;
		string strData = string.Empty;

		switch(p_eType)
		{
		case CYVERA_MATCH_CONDITION.CYVERA_MATCH_WIN:
			url = "/message/send_win_notification.json";
			break;	
		case CYVERA_MATCH_CONDITION.CYVERA_MATCH_LOST:
			url = "/message/send_lost_notification.json";
			break;	
		case CYVERA_MATCH_CONDITION.CYVERA_MATCH_SENT:
			url = "/message/send_match_notification.json";
			break;
		case CYVERA_MATCH_CONDITION.CYVERA_MATCH_DECLINE:
			url = "/message/send_decline_match_notification.json";
			break;
		}

		// The body is opponent_id=N, posted to the path picked by the match condition. GetResponse
		// still reports the outcome to ProcessManager.
		strData = "opponent_id=" + p_iPlayer;

		SetHeaders(url);
		Send(GetBaseURL() + url, "POST", strData, GetHeaders());
		string jsonResponse = string.Empty;
		bool bReturnVal = CYVERAServer.GetResponse(out jsonResponse);
	}

	/// <summary>
	/// Blocking version of RetrieveChallenge that reports to ProcessManager instead of m_process.
	/// It calls Failed when no reply arrives, and NextProcess after storing each challenge in its
	/// array slot.
	/// </summary>
	public static void RetrieveLocalChallengesRequest()
	{
		SetHeaders(s_strGetUserChallenge);
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		Send(GetBaseURL() + s_strGetUserChallenge, "GET", GetHeaders());
		string jsonResponse = string.Empty;
		bool bReturnVal = CYVERAServer.GetResponse (out jsonResponse);
		if (!bReturnVal) {
			ProcessManager.Instance.Failed();
			return;
		}
		JsonData jsonData = JsonMapper.ToObject(jsonResponse);
		for (int i = 0; i < jsonData.Count; ++i)
		{
			JsonData tmpJson = jsonData[i];
			
			CYVERAServerFetchData.ServerChallengeProgress serverChallenge = new CYVERAServerFetchData.ServerChallengeProgress ();
			serverChallenge.iChallengeID = Convert.ToInt32(tmpJson["challenge_number"].ToString());
			serverChallenge.iCurValue = Convert.ToInt32(tmpJson["value"].ToString());
			challenge.Database.Instance().SetActiveChallenges(serverChallenge.iChallengeID, serverChallenge.iCurValue, i);
		}
		ProcessManager.Instance.NextProcess();
	}

	public void ReloadScreen()
	{
		GameLoopMngr.Instance.ReloadScreen();
	}

	/// <summary>
	/// Returns p_iSavedData minus p_iServerBalance in both unequal cases. Saved 15 and server 10
	/// give 5, saved 10 and server 15 give -5, and equal values give 0.
	/// </summary>
	public static int ComputeServerBalance(int p_iServerBalance, int p_iSavedData)
	{
		int iTotal = 0;
		if (p_iServerBalance < p_iSavedData) 
		{
			iTotal = p_iSavedData - p_iServerBalance;
		} 
		else if (p_iServerBalance > p_iSavedData) 
		{
			iTotal = p_iSavedData - p_iServerBalance;
		}
		return iTotal;

	}

	// Challenge Friend

	public static bool FetchFriendsUserIDs(out string strJsonResponse, List<string> p_strFBIDs)
	{
		SetHeaders("/user/friend/list.json");
		// Builds a JSON array of quoted IDs, for example fbids=["a","b"]; an empty list sends
		// fbids=[].
		string data = "fbids=[";
		for(int i = 0; i < p_strFBIDs.Count; ++i)
		{
			data += "\"" + p_strFBIDs[i] + "\"" ;
			if(i != p_strFBIDs.Count - 1)
				data += ",";
		}
		data += "]";
		Send(GetBaseURL() + "/user/friend/list.json", "POST", data, GetHeaders());
		bool bReturnValue = GetResponse (out strJsonResponse);

		// On failure the stored uuid is reset and the whole call is repeated, as long as
		// GetRetries stays below GetMaxRetries.
		if (!bReturnValue && GetRetries() < GetMaxRetries()) 
		{
			SaveMngr.Instance.ResetReefUUID ();
			bReturnValue = FetchFriendsUserIDs (out strJsonResponse, p_strFBIDs);
		}
		return bReturnValue;
	}

	public static bool CanChallenge(int p_iUserID)
	{
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		// Returns true only when a reply arrives and can_challenge is "OK".
		bool isAccept = false;
		string str = "/challenge/" + p_iUserID + "/can_challenge.json";
		string response = string.Empty;
		SetHeaders(str);
		Send(GetBaseURL() + str, "GET", GetHeaders());
		bool bReturnVal = GetResponse (out response);
		if (!bReturnVal) {
			return isAccept;
		}
		JsonData jsonData = JsonMapper.ToObject(response);
		string res = jsonData["can_challenge"].ToString();
		if (res != null && res.Equals("OK"))
			isAccept = true;
		return isAccept;
	}
	public static void ChallengePlayer(int p_iUserID, string p_strStadiumUniqueID, int p_iScore)
	{
		// Notes:
		//	If user_id = -1, system will return ramdomly selected user
		SetProcessBusy (ServerProcess.REQUEST_SEND_CHALLENGE);
		ChallengeDataSent = false;
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED); 
		// A user ID of -1 first asks the server for a random opponent. If that reply fails, the
		// busy state is cleared and no challenge is created.
		if(p_iUserID == -1)
		{
			SetHeaders(s_strChallegeRandomPlayer);
			Send(GetBaseURL() + s_strChallegeRandomPlayer, "GET", GetHeaders());
			string jsonResponse = string.Empty;
			bool bReturnVal = CYVERAServer.GetResponse(out jsonResponse);
			ChallengeDataSent = bReturnVal;
			if (!bReturnVal) {
				UnsetProcessBusy ();
				return;
			}
			
			JsonData jsonData = JsonMapper.ToObject(jsonResponse);
			if(jsonData != null)
			{
				// A null reply leaves the ID at -1, so the create step below is skipped.
				p_iUserID = Convert.ToInt32(jsonData["id"].ToString());
			}
		}

		if(p_iUserID != -1)
		{
			string strLoad = string.Empty;
			strLoad = ("user_id=" + p_iUserID);
			
			// The score part looks like {"category":"multiplayer", "context":"<stadium ID>",
			// "replay_data":null, "score":1500}.
			string strScore = "{\"category\":\"multiplayer\", \"context\":\"" + p_strStadiumUniqueID + "\", \"replay_data\":null, \"score\":" + p_iScore + "}";
			
			// The create load is built in two calls: user_id with override on, then the score part
			// with override off, which is the only such call here.
			SetLoad(strLoad);
			string strLoad2 = "score=";
			strLoad2 += strScore;
			SetLoad(strLoad2, false);
			
			SetHeaders(s_strCreateChallenge);
			Send(GetBaseURL() + s_strCreateChallenge, "POST", GetLoad(), GetHeaders());
			string jsonResponse = string.Empty;
			bool bReturnVal = CYVERAServer.GetResponse(out jsonResponse);
			ChallengeDataSent = bReturnVal;
		}
		UnsetProcessBusy ();
	}

	public static void ResponseToChallenge(int p_iChallengeID, string p_strStadiumUniqueID, int p_iScore)
	{
		// ChallengeDataSent becomes true only when complete is "OK".
		SetProcessBusy (ServerProcess.REQUEST_RESPOND_TO_CHALLENGE);
		ChallengeDataSent = false;
		string strScore = "{\"category\":\"multiplayer\", \"context\":\"" + p_strStadiumUniqueID + "\", \"replay_data\":null, \"score\":" + p_iScore + "}";

		string load = "score=" + strScore;

		string url = "/challenge/" + p_iChallengeID + "/complete.json";

		SetHeaders(url);
		Send(GetBaseURL() + url, "POST", load, GetHeaders());
		string jsonResponse = string.Empty;
		bool bReturnVal = CYVERAServer.GetResponse(out jsonResponse);
		if (!bReturnVal) {
			UnsetProcessBusy();
			return;
		}
		
		JsonData jsonData = JsonMapper.ToObject(jsonResponse);
		string res = jsonData["complete"].ToString();
		if (res != null && res.Equals("OK"))
			ChallengeDataSent = true;

		UnsetProcessBusy ();
	}

	public static bool DeclineChallenge(int p_iChallengeID, bool p_bNeedsLoading = true)
	{
		// Returns true whenever a reply arrives, whatever the decline value is. The loading
		// overlay is opened and closed only when p_bNeedsLoading is set.
		if(p_bNeedsLoading)
			BaseCanvas<LoadingOverlay>.Instance.Open();
		string url = "/challenge/" + p_iChallengeID + "/decline.json";
			
		SetContentType(CYVERA_CONTENT_TYPE_URL_ENCONDED);
		SetHeaders (url);
		Send(GetBaseURL() + url, "GET", GetHeaders());
		string jsonResponse = string.Empty;
		bool bReturnVal = CYVERAServer.GetResponse(out jsonResponse);
		if (!bReturnVal) {
			if (p_bNeedsLoading)
				BaseCanvas<LoadingOverlay>.Instance.Close();

			return false;
		}

		JsonData jsonData = JsonMapper.ToObject(jsonResponse);
		string res = jsonData["decline"].ToString();
		if (res != null && res.Equals("OK"))
		{
		}
		
		if(p_bNeedsLoading)
			BaseCanvas<LoadingOverlay>.Instance.Close();
		return true;
	}


	public static MultiplayerChallenge GetLatestOutGoingChallenge()
	{
		// Returns the last entry of outgoing.pending, or an empty challenge. When the reply fails,
		// the uuid is reset and the full challenge list is fetched instead.
		SetProcessBusy (ServerProcess.REQUEST_RETRIEVE_MULTIPLAYER_CHALLENGES);
		MultiplayerChallenge tmpChallenge = new MultiplayerChallenge();
		SetHeaders("/user/challenges.json");
		SetLoad("inc_final=1", true);
		Send(GetBaseURL() + "/user/challenges.json", "GET", GetHeaders());
		string jsonResponse = string.Empty;
		bool bReturnVal = CYVERAServer.GetResponse(out jsonResponse);
		if (!bReturnVal) {
			SaveMngr.Instance.ResetReefUUID();
			RetrieveMultiplayerChallenges();
			return tmpChallenge;
		}
		
		JsonData jsonData = JsonMapper.ToObject(jsonResponse);

		JsonData jsonIncoming = jsonData["incoming"];
		JsonData jsonOutgoing = jsonData["outgoing"];
		if(jsonOutgoing.Keys.Contains("pending"))
		{
			JsonData jsonOutGoingPending = jsonOutgoing["pending"];
			JsonData tmpJson = JsonMapper.ToObject(jsonOutGoingPending[jsonOutGoingPending.Count - 1].ToJson());
			string strChallenger = QuickTool.GetJson(tmpJson.ToJson(), "challenger");
			string strChallengerScore = QuickTool.GetJson(tmpJson.ToJson(), "challenger_score");
			string strChallengee = QuickTool.GetJson(tmpJson.ToJson(), "challengee");
			string strChallengeeScore = QuickTool.GetJson(tmpJson.ToJson(), "challengee_score");
			
			string opponentScore = "0";
			tmpChallenge.SetChallengeType(MultiplayerChallengeType.eTYPE_Outgoing);
			tmpChallenge.SetChallengeStatus(MultiplayerChallengeStatusType.eSTATUS_PENDING);
			// A "0" challengee or score from GetJson/GetItem is read as absent, which leaves the
			// opponent score at "0".
			if(string.Compare(strChallengee, "0") != 0)
			{
				tmpChallenge.SetChallengeeName(QuickTool.GetItem(strChallengee, "first_name"));
				if(string.Compare(strChallengeeScore, "0") != 0)
				{
					opponentScore = QuickTool.GetItem(strChallengeeScore, "score");
				}
			}
			
			if(string.Compare(strChallenger, "0") != 0)
			{
				// For an outgoing challenge the player is the challenger, so the challenger's
				// score is the user's score.
				tmpChallenge.SetUserScore(Convert.ToInt32(QuickTool.GetItem(strChallengerScore, "score")));
				tmpChallenge.SetLevelUniqueId(QuickTool.GetItem(strChallengerScore, "context"));
				tmpChallenge.SetAwardAmount(((float)Convert.ToDecimal(QuickTool.GetItem(tmpJson.ToJson(), "award_amount"))));
				tmpChallenge.SetChallengeID(Convert.ToInt32(QuickTool.GetItem(tmpJson.ToJson(), "id")));
				tmpChallenge.SetOpponentID(QuickTool.GetItem(strChallengee, "id"));
				tmpChallenge.SetChallengerName(QuickTool.GetItem(strChallenger, "first_name"));
			}
			
			tmpChallenge.SetOpponentScore(Convert.ToInt32(opponentScore));
		}
		UnsetProcessBusy ();
		return tmpChallenge;
	}
	
	public static void RetrieveMultiplayerChallenges()
	{
		SetProcessBusy (ServerProcess.REQUEST_RETRIEVE_MULTIPLAYER_CHALLENGES);
		SetHeaders("/user/challenges.json");
		SetLoad("inc_final=1", true);
		Send(GetBaseURL() + "/user/challenges.json", "GET", GetHeaders());
		string jsonResponse = string.Empty;
		bool bReturnVal = CYVERAServer.GetResponse(out jsonResponse);
		if (!bReturnVal) {
			return;
		}
		
		JsonData jsonData = JsonMapper.ToObject(jsonResponse);
		JsonData jsonIncoming = jsonData["incoming"];
		JsonData jsonOutgoing = jsonData["outgoing"];
		
		// The array index doubles as the status enum value: "declined" at index 3 becomes
		// (MultiplayerChallengeStatusType)3, so the array order must match the enum.
		string[] stat = {"pending", "completed", "cancelled", "declined", "accepted"};

        // The manager is cleared first, so this result replaces all earlier challenge data.
        MultiplayerDataManager.Instance().Clear();

		for(int s = 0; s < 5; s++)
		{
			string st = stat[s];

			if(jsonIncoming.Keys.Contains(st))
			{
				JsonData jsonInComingStatus = jsonIncoming[st];
				for(int j = 0; j < jsonInComingStatus.Count; j++)
				{
					MultiplayerChallenge tmpChallenge = new MultiplayerChallenge ();
					JsonData tmpJson = JsonMapper.ToObject(jsonInComingStatus[j].ToJson());

					string strChallenger = QuickTool.GetJson(tmpJson.ToJson(),"challenger");
					string strChallengerScore = QuickTool.GetJson(tmpJson.ToJson(),"challenger_score");
					string strChallengee = QuickTool.GetJson (tmpJson.ToJson(), "challengee");
					string strChallengeeScore = QuickTool.GetJson (tmpJson.ToJson(), "challengee_score");

					string opponentScore = "0";
					tmpChallenge.SetChallengeType(MultiplayerChallengeType.eTYPE_Incoming);
					tmpChallenge.SetChallengeStatus((MultiplayerChallengeStatusType)s);
					if(string.Compare(strChallengee, "0") != 0)
					{
						tmpChallenge.SetChallengeeName(QuickTool.GetItem(strChallengee, "first_name"));
						if(string.Compare(strChallengeeScore, "0") != 0)
						{
							opponentScore = QuickTool.GetItem(strChallengeeScore, "score");
						}
					}
					
					// For incoming challenges the roles flip: the challenger's score is the
					// opponent's, and the challengee's score is the user's.
					if(string.Compare(strChallenger, "0") != 0)
					{
						tmpChallenge.SetOpponentScore(Convert.ToInt32(QuickTool.GetItem(strChallengerScore, "score")));
						tmpChallenge.SetLevelUniqueId(QuickTool.GetItem(strChallengerScore, "context"));
						tmpChallenge.SetAwardAmount(((float)Convert.ToDecimal(QuickTool.GetItem(tmpJson.ToJson(), "award_amount"))));
						tmpChallenge.SetChallengeID(Convert.ToInt32(QuickTool.GetItem(tmpJson.ToJson(), "id")));
						tmpChallenge.SetOpponentID(QuickTool.GetItem(strChallenger, "id"));
						tmpChallenge.SetChallengerName(QuickTool.GetItem(strChallenger, "first_name"));
					}
					
					tmpChallenge.SetUserScore(Convert.ToInt32(opponentScore));
					tmpChallenge.SetIsToRead(Convert.ToBoolean(QuickTool.GetItem(tmpJson.ToJson(), "is_to_read")) == true);
					tmpChallenge.SetIsFromRead(Convert.ToBoolean(QuickTool.GetItem(tmpJson.ToJson(), "is_from_read")) == true);


					MultiplayerDataManager.Instance().Add(tmpChallenge);
				}
			}
		}

		for (int s = 0; s < 5; s++)
		{
			string st = stat[s];
			if(jsonOutgoing.Keys.Contains(st))
			{
				JsonData jsonOutGoingStatus = jsonOutgoing[st];

				for(int j = 0; j < jsonOutGoingStatus.Count; j++)
				{
					MultiplayerChallenge tmpChallenge = new MultiplayerChallenge ();
					JsonData tmpJson = JsonMapper.ToObject(jsonOutGoingStatus[j].ToJson());

					string strChallenger = QuickTool.GetJson(tmpJson.ToJson(),"challenger");
					string strChallengerScore = QuickTool.GetJson(tmpJson.ToJson(),"challenger_score");
					string strChallengee = QuickTool.GetJson (tmpJson.ToJson(), "challengee");
					string strChallengeeScore = QuickTool.GetJson (tmpJson.ToJson(), "challengee_score");


					string opponentScore = "0";
					tmpChallenge.SetChallengeType(MultiplayerChallengeType.eTYPE_Outgoing);
					tmpChallenge.SetChallengeStatus((MultiplayerChallengeStatusType)s);
					if(string.Compare(strChallengee, "0") != 0)
					{
						tmpChallenge.SetChallengeeName(QuickTool.GetItem(strChallengee, "first_name"));
						if(string.Compare(strChallengeeScore, "0") != 0)
						{
							opponentScore = QuickTool.GetItem(strChallengeeScore, "score");
						}
					}
					
					// Outgoing rows set every field without checking the challenger for "0".
					tmpChallenge.SetOpponentScore(Convert.ToInt32(opponentScore));
					tmpChallenge.SetLevelUniqueId(QuickTool.GetItem(strChallengerScore, "context"));
					tmpChallenge.SetAwardAmount(((float)Convert.ToDecimal(QuickTool.GetItem(tmpJson.ToJson(), "award_amount"))));
					tmpChallenge.SetChallengeID(Convert.ToInt32(QuickTool.GetItem(tmpJson.ToJson(), "id")));
					tmpChallenge.SetOpponentID(QuickTool.GetItem(strChallengee, "id"));
					tmpChallenge.SetChallengeeName(QuickTool.GetItem(strChallengee, "first_name"));
					tmpChallenge.SetChallengerName(QuickTool.GetItem(strChallenger, "first_name"));
					tmpChallenge.SetUserScore(Convert.ToInt32(QuickTool.GetItem(strChallengerScore, "score")));
					tmpChallenge.SetIsToRead(Convert.ToBoolean(QuickTool.GetItem(tmpJson.ToJson(), "is_to_read")) == true);
					tmpChallenge.SetIsFromRead(Convert.ToBoolean(QuickTool.GetItem(tmpJson.ToJson(), "is_from_read")) == true);

					MultiplayerDataManager.Instance().Add(tmpChallenge);
				}
			}
		}
		
		int tmpChallengeCount = MultiplayerDataManager.Instance().ChallengesCount();
		List<MultiplayerChallenge> tmpChallengeLst = MultiplayerDataManager.Instance().GetAllChallenges();
		for(int i = 0; i < tmpChallengeCount; i++)
		{
		}
		
		// Passes the full list to the display filter, which also clears the busy state.
		RetrieveMultiplayerChallengesCallBack(MultiplayerDataManager.Instance().GetAllChallenges());
		UnsetProcessBusy ();
	}



	public static bool ReadChallenge(int p_iChallengeID, bool p_bNeedsLoading = false)
	{

		if(p_bNeedsLoading)
			BaseCanvas<LoadingOverlay>.Instance.Open();
		string strUrl = "/challenge/read.json";
		
		// Marks one challenge read with a load such as challenge_ids=[42], and returns true
		// whenever a reply arrives.
		string strLoad = "challenge_ids=[" + p_iChallengeID + "]";
		
		SetLoad(strLoad, true);
		SetHeaders(strUrl);
		Send(GetBaseURL() + strUrl, "POST", GetLoad(), GetHeaders());
		string jsonResponse = string.Empty;
		bool bReturnVal = CYVERAServer.GetResponse(out jsonResponse);
		if (!bReturnVal) {
			if(p_bNeedsLoading)
				BaseCanvas<LoadingOverlay>.Instance.Close();

			return false;
		}

		JsonData jsonData = JsonMapper.ToObject(jsonResponse);
		string res = jsonData["read"].ToString();
		if (res != null && res.Equals("OK"))
		{
		}

		if(p_bNeedsLoading)
				BaseCanvas<LoadingOverlay>.Instance.Close();
		
		return true;
	}

	public static void RetrieveMultiplayerChallengesCallBack(List<MultiplayerChallenge> p_listMultiplayerChallenge)
    {
		// Rebuilds the displayed list: outgoing challenges are always shown, and incoming ones
		// only while pending. Invalid challenges are marked read locally and on the server. So are
		// incoming challenges that are no longer pending and not yet read. Each server mark is one
		// blocking ReadChallenge call.
		MultiplayerDataManager.Instance().ClearDisplayerChallenges();
		if(p_listMultiplayerChallenge.Count > 0)
		{
			for(int i = 0; i < p_listMultiplayerChallenge.Count; i++)
			{
				MultiplayerChallenge multiplayerChallenge = p_listMultiplayerChallenge[i];

				bool invalidChallenge = false;

				if(multiplayerChallenge.GetChallengeStatus() == MultiplayerChallengeStatusType.eSTATUS_INVALID)
				{
					invalidChallenge = true;
					multiplayerChallenge.SetIsFromRead(true);
					multiplayerChallenge.SetIsToRead(true);
					ReadChallenge(multiplayerChallenge.GetChallengeID());
				}

				if(multiplayerChallenge.GetChallengeType() == MultiplayerChallengeType.eTYPE_Outgoing)
				{

					MultiplayerDataManager.Instance().AddDisplayedChallenge(multiplayerChallenge);
                    if (multiplayerChallenge.GetUserScore() >= multiplayerChallenge.GetOpponentScore() && !multiplayerChallenge.IsFromRead())
					{
					}

					if(multiplayerChallenge.GetChallengeStatus() == MultiplayerChallengeStatusType.eSTATUS_COMPLETED || multiplayerChallenge.GetChallengeStatus() == MultiplayerChallengeStatusType.eSTATUS_ABORTED || multiplayerChallenge.GetChallengeStatus() == MultiplayerChallengeStatusType.eSTATUS_DECLINED)
					{
						if(!multiplayerChallenge.IsFromRead())
						{
						}
					}
				}
				else if(multiplayerChallenge.GetChallengeType() == MultiplayerChallengeType.eTYPE_Incoming)
				{
					if(multiplayerChallenge.GetChallengeStatus() == MultiplayerChallengeStatusType.eSTATUS_PENDING)
					{
						MultiplayerDataManager.Instance().AddDisplayedChallenge(multiplayerChallenge);
					}
					else
					{
						if(!multiplayerChallenge.IsToRead())
						{
							multiplayerChallenge.SetIsToRead(true);
							ReadChallenge(multiplayerChallenge.GetChallengeID());
						}
						invalidChallenge = true;
					}
				}
			}
		}
		
        UnsetProcessBusy();
    }

	public static string GetResponseStatus()
	{
		return QuickWebRequest.Instance.Status;
	}

	public static void SetAPIKey(string p_strKey)
	{
		QuickWebRequest.Instance.SetAPIKey(p_strKey);
	}

	public static void SetAPISecret(string p_strSecret)
	{
		QuickWebRequest.Instance.SetAPISecret(p_strSecret);
	}

	public static void SetBaseURL(string p_strURL)
	{
		QuickWebRequest.Instance.SetBaseURL(p_strURL);
	}

	public static void SetContentType(string p_strContent)
	{
		QuickWebRequest.Instance.SetContentType(p_strContent);
	}

	public static void Send(string p_strURL, string p_strMethod, Dictionary<string, string> p_dict)
	{
		// Shows a network error and sends nothing when Utilities.CheckForInternet reports no
		// connection.
		if(!Utilities.CheckForInternet())
		{
			BaseCanvas<LoadingOverlay>.Instance.Close();
			BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.", null);
			return ;
		}

		QuickWebRequest.Instance.CreateWebRequest(p_strURL, p_strMethod, p_dict);
	}

	public static void Send(string p_strURL, string p_strMethod, string p_strData, Dictionary<string, string> p_dict)
	{
		if(!Utilities.CheckForInternet())
		{
			BaseCanvas<LoadingOverlay>.Instance.Close();
			BaseCanvas<PromptOverlay>.Instance.Open("Network Error", "Please check your internet connection.", null);
			return ;
		}

		QuickWebRequest.Instance.CreateWebRequest(p_strURL, p_strMethod, p_strData, p_dict);
	}

	public static void SendRequest(string p_strURL, string p_strMethod, Dictionary<string, string> p_headers, string p_tag, string p_data = null)
	{
		// Sends without a connection check; the reply comes back through RequestDone with p_tag.
		QuickWebRequest.Instance.CreateRequest(p_strURL, p_strMethod, p_headers, p_tag, p_data);
	}

	public static bool GetResponse(out string p_response)
	{
		p_response = string.Empty;
		string strResponse = string.Empty;
		// A failure clears the busy state. Either outcome is reported to
		// ProcessManager.CheckCurrentProcess before the reply is handed back.
		bool bIsSuccessful = QuickWebRequest.Instance.GetResponse(out strResponse);
		if(!bIsSuccessful)
		{
			UnsetProcessBusy();
		}

		ProcessManager.Instance.CheckCurrentProcess(bIsSuccessful);
		p_response = strResponse;
		return bIsSuccessful;
	}

	public static ServerStatus GetServerStatus()
	{
		return QuickWebRequest.Instance.GetServerStatus();
	}

	public static string GetBaseURL()
	{
		return QuickWebRequest.Instance.GetBaseURL();
	}

	public static string GetAPISecret()
	{
		return QuickWebRequest.Instance.GetAPISecret();
	}

	public static string GetAPIKey()
	{
		return QuickWebRequest.Instance.GetAPIKey();
	}

	public static void ClearHeader()
	{
		QuickWebRequest.Instance.ClearHeaders();
	}

	public static void AddHeaders(string p_key, string p_val)
	{
		QuickWebRequest.Instance.AddHeaders(p_key, p_val);
	}

	public static Dictionary<string, string> GetHeaders()
	{
		return QuickWebRequest.Instance.GetHeaders();
	}

	public static void Reset()
	{
		QuickWebRequest.Instance.ForceReset();
	}

	public static void SetLoad(string p_str, bool p_bOverride = true)
	{
		QuickWebRequest.Instance.SetPayLoad(p_str, p_bOverride);
	}

	public static string GetLoad()
	{
		return QuickWebRequest.Instance.GetPayLoad();
	}

	public static int GetRetries()
	{
		return QuickWebRequest.Instance.GetRetries();
	}

	public static int GetMaxRetries()
	{
		// Upper bound for the retry recursion in FetchFriendsUserIDs.
		return 5;
	}

	public static void SetHeaders(string p_strURL)
	{
		// Signs a request. x-signature is the SHA-256 of the secret, the path and the timestamp
		// joined with no separator, for example secret + "/pack/retrieve.json" + the formatted
		// time. The path is passed without the base URL and must match the requested one.
		// ClearHeader runs first, so headers from an earlier request are dropped.
		string strTimeStamp = TimeMngr.ServerTimeFormat(TimeMngr.GetCurrentDateTime());
		string strSecret = GetAPISecret();
		string strSignature = strSecret + p_strURL + strTimeStamp;
		strSignature = QuickTool.Sha256(strSignature);

		ClearHeader();
		AddHeaders(s_strTimeStamp, strTimeStamp);
		AddHeaders(s_strAPIKey, GetAPIKey());
		AddHeaders(s_strSignature, strSignature);

		// The token stored by LoginUserCallback is sent once it is present; calls made before that
		// carry only the key and the signature.
		if(!string.IsNullOrEmpty(SaveMngr.Instance.ReefToken))
		{
			AddHeaders(s_strAuthToken, SaveMngr.Instance.ReefToken);
		}
	}
}
