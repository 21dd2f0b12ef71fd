/*
 * Static getters and setters over PlayerPrefs keep flags, counters, the game mode and tutorial
 * pages between sessions. Flags are stored as 0 or 1, and any nonzero value reads as true. Each
 * getter returns its default when the key is absent. Only SetShowedInitialNotifConfirmation forces
 * a disk write; other setters rely on a later PlayerPrefs.Save or the engine's save on exit.
 */
using UnityEngine;

/// <summary>
/// This class is used to retrieve/save values across sessions
/// </summary>
public class Profile
{
	private const string PK_FBCONNECT_REWARD			= "FbConnectHasReceived";
	private const string PK_FBCONNECT_COUNT				= "FbConnectTickCount";

	private const string PK_SYNCOFFER_COUNT				= "SyncOfferTickCount";
	private const string PK_SYNC_OFFER_SETTINGS			= "SyncOfferSettingsTickCount";

	private const string PK_GAMEMODE					= "GameMode";

	private const string PK_RATE_CLICKED				= "RateHasClicked";
	private const string PK_RATE_COUNT					= "RateTickCount";
	
	private const string PK_INGAMETUT_PAGE				= "InGameTutorialCurrentPage";
	/// <summary>
	/// The stored key differs from the constant's name; changing either string makes saved progress
	/// read back as the default.
	/// </summary>
	private const string PK_PREGAMETUT_PAGE				= "CardsBoostsTutorial";

	private const string PK_PUSH_NOTIF_CONFIRMATION		= "PushNotifConfirmation";
	
	#region FbConnectReward
	public static bool HasReceivedFbConnectReward()
	{
		return PlayerPrefs.GetInt(PK_FBCONNECT_REWARD, 0) != 0;
	}
	
	public static void SetReceivedFbConnectReward()
	{
		PlayerPrefs.SetInt(PK_FBCONNECT_REWARD, 1);
	}
	
	public static int GetFbConnectTickCount()
	{
		return PlayerPrefs.GetInt(PK_FBCONNECT_COUNT, 0);
	}
	
	public static void SetFbConnectTickCount(int p_count)
	{
		PlayerPrefs.SetInt(PK_FBCONNECT_COUNT, p_count);
	}
	#endregion
	
	#region SyncOffer
	public static int GetSyncOfferTickCount()
	{
		return PlayerPrefs.GetInt(PK_SYNCOFFER_COUNT, 0);
	}
	
	public static void SetSyncOfferTickCount(int p_count)
	{
		PlayerPrefs.SetInt(PK_SYNCOFFER_COUNT, p_count);
	}
	#endregion

	#region SyncOfferSettings
	public static int GetSyncOfferSettingsTickCount()
	{
		return PlayerPrefs.GetInt(PK_SYNC_OFFER_SETTINGS, 0);
	}
	
	public static void SetSyncOfferSettingsTickCount(int p_count)
	{
		PlayerPrefs.SetInt(PK_SYNC_OFFER_SETTINGS, p_count);
	}
	#endregion
	
	#region GameMode
	public static GameMode GetGameMode()
	{
		// The stored int is cast without checking, so a missing key gives the GameMode with value
		// 0, and an out-of-range value passes through unchanged.
		return (GameMode)PlayerPrefs.GetInt(PK_GAMEMODE, 0);
	}
	
	public static void SetGameMode(GameMode p_mode)
	{
		PlayerPrefs.SetInt(PK_GAMEMODE, (int)p_mode);
	}
	#endregion
	
	#region RateAUD
	public static bool HasRated()
	{
		return PlayerPrefs.GetInt(PK_RATE_CLICKED, 0) != 0;
	}
	
	public static void SetRated()
	{
		PlayerPrefs.SetInt(PK_RATE_CLICKED, 1);
	}
	
	/// <summary>
	/// Writes 0 instead of deleting the key, which reads the same as never having rated.
	/// </summary>
	public static void ResetRated()
	{
		PlayerPrefs.SetInt(PK_RATE_CLICKED, 0);	
	}
	
	public static int GetRateTickCount()
	{
		return PlayerPrefs.GetInt(PK_RATE_COUNT, 0);
	}
	
	public static void SetRateTickCount(int p_count)
	{
		PlayerPrefs.SetInt(PK_RATE_COUNT, p_count);
	}
	
	public static void ResetRateTickCount()
	{
		SetRateTickCount(0);
	}
	#endregion

	#region InGameTutorialCurrentPage
	public static int GetInGameTutorialCurrentPage()
	{
		// Defaults to page 1, unlike the pre-game tutorial's 0. The reset writes 1, so a reset and
		// a fresh install read the same.
		return PlayerPrefs.GetInt(PK_INGAMETUT_PAGE, 1);
	}
	
	public static void SetInGameTutorialCurrentPage(int p_page)
	{
		PlayerPrefs.SetInt(PK_INGAMETUT_PAGE, p_page);
	}
	
	public static void ResetInGameTutorialCurrentPage()
	{
		SetInGameTutorialCurrentPage(1);
	}
	#endregion
	
	#region PreGameTutCurrentPage
	public static int GetPreGameTutCurrPage()
	{
		return PlayerPrefs.GetInt(PK_PREGAMETUT_PAGE, 0);
	}
	
	public static void SetPreGameTutCurrPage(int p_iPage)
	{
		PlayerPrefs.SetInt(PK_PREGAMETUT_PAGE, p_iPage);
	}

	public static void ResetPreGameTutCurrPage()
	{
		SetPreGameTutCurrPage(0);
	}
	#endregion

	#region PushNotifConfirmation
	public static bool HasShowedInitialNotifConfirmation()
	{
		return PlayerPrefs.GetInt(PK_PUSH_NOTIF_CONFIRMATION, 0) != 0;
	}
	
	public static void SetShowedInitialNotifConfirmation()
	{
		PlayerPrefs.SetInt(PK_PUSH_NOTIF_CONFIRMATION, 1);
		// Flushes to disk at once, so the confirmation is kept even if the app is killed before
		// exiting normally.
		PlayerPrefs.Save();
	}
	#endregion
}
