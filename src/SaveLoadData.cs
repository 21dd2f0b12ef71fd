/*
 * Saves game data sets as text files under the persistent data path, and guards each file with a
 * hash string kept in PlayerPrefs. SaveData(type, data) maps a data type to its file path and key,
 * writes the file, then stores QuickTool.Sha256 of the same text. ValidateHash rehashes a file and
 * compares the result with the stored string. LoadOrRestore returns the saved text when the check
 * passes; otherwise it loads the bundled text asset and saves that as the new copy.
 */
using UnityEngine;
using System.IO;

public static class SaveConstants
{
	/// <summary>
	/// Each value selects one file path and PlayerPrefs key pair in SaveData(type, data). A value
	/// outside these six writes nothing.
	/// </summary>
	public enum SaveDataTypes
	{
		LocalChallenge,
		LevelRewards,
		Stadiums,
		Packs,
		StarRating,
		Boosts,
	}

	// HashKeys
	public const string PK_HASHKEY_LOCALCHALLENGE	= "HashKeyLocalChallenge";
	public const string PK_HASHKEY_LEVELREWARD		= "HashKeyLevelReward";
	public const string PK_HASHKEY_STADIUM			= "HashKeyStadium";
	public const string PK_HASHKEY_STARRATING		= "HashKeyStarRating";
	public const string PK_HASHKEY_BOOST			= "HashKeyBoost";
	public const string PK_HASHKEY_PACK				= "HashKeyCardPack";

	public const string PK_HASHKEY_SAVE_PLAYER		= "HashKeySavePlayer";
	public const string PK_HASHKEY_SAVE_STADIUM		= "HashKeySaveStadium";
	public const string PK_HASHKEY_SAVE_CHALLENGE	= "HashKeySaveChallenge";
	public const string PK_HASHKEY_SAVE_MISC		= "HashKeySaveMisc";
	public const string PK_HASHKEY_SAVE_USER_SETTINGS		= "HashKeySaveUserSettings";

	/// <summary>
	/// These are Resources.Load paths, relative to a Resources folder and written without a file
	/// extension.
	/// </summary>
	public const string LOCALFILE_LOCALCHALLENGE	= "SaveDataTextFiles/bG9jYWxDaGFsbGVuZ2VEYXRh";
	public const string LOCALFILE_LEVELREWARD		= "SaveDataTextFiles/bGV2ZWxSZXdhcmREYXRh";
	public const string LOCALFILE_STADIUM			= "SaveDataTextFiles/c3RhZGl1bWRhdGE=";
	public const string LOCALFILE_STARRATING		= "SaveDataTextFiles/cmF0aW5ncw==";
	public const string LOCALFILE_BOOST				= "SaveDataTextFiles/Ym9vc3RzRGF0YQ==";
	public const string LOCALFILE_PACK				= "SaveDataTextFiles/cGFja2RhdGE=";

	private const string SAVE_PLAYER		= "/SaveData/index01.bin";
	private const string SAVE_STADIUM		= "/SaveData/index02.bin";
	private const string SAVE_CHALLENGE		= "/SaveData/index03.bin";
	private const string SAVE_MISC			= "/SaveData/index04.bin";
	private const string SAVE_USER_SETTINGS			= "/SaveData/index05.bin";

	/// <summary>
	/// These relative paths start with "/" and are appended to APP_DATAPATH. File.WriteAllText does
	/// not create folders, so the SaveData directory has to exist.
	/// </summary>
	public const string SAVE_LOCAL_CHALLENGE= "/SaveData/bG9jYWxDaGFsbGVuZ2VEYXRh.bin";
	public const string SAVE_LEVEL_REWARD_DATA= "/SaveData/bGV2ZWxSZXdhcmREYXRh.bin";
	public const string SAVE_STADIUM_DATA	= "/SaveData/c3RhZGl1bWRhdGE=.bin";
	public const string SAVE_STAR_RATING_DATA= "/SaveData/cmF0aW5ncw==.bin";
	public const string SAVE_BOOST_INFO		= "/SaveData/Ym9vc3RzRGF0YQ==.bin";
	public const string SAVE_PACKS_INFO		= "/SaveData/cGFja2RhdGE=.bin";

	/// <summary>
	/// This is read once, when SaveConstants is first used, and every save and load path is built
	/// from it.
	/// </summary>
	public static string APP_DATAPATH = Application.persistentDataPath;
}
public static class SaveUtils
{
	/// <summary>
	/// p_strPath is a full path, unlike the relative paths SaveData takes. A missing file returns
	/// false without reading PlayerPrefs. Otherwise the file's current text is hashed and compared
	/// as an exact string with the stored value.
	/// </summary>
	public static bool ValidateHash(string p_strPlayerPrefKey, string p_strPath)
	{

		bool bIsValid = false;

		if(!File.Exists(p_strPath))
			return bIsValid;

		string strFileContents = File.ReadAllText (p_strPath);
		string strNewHashKey = QuickTool.Sha256 (strFileContents);

		if (GetHashedData(p_strPlayerPrefKey).Equals (strNewHashKey)) 
		{
			bIsValid = true;
		} 

		return bIsValid;
	}

	/// <summary>
	/// The hash is computed from the same string that was written, so a later ValidateHash on the
	/// unchanged file matches. If the write throws, the previous hash is left in place.
	/// </summary>
	static void SaveData(string p_path, string p_data, string p_key)
	{
		string strSavePath = SaveConstants.APP_DATAPATH + p_path;
		File.WriteAllText (strSavePath, p_data);
		SetDataHashKey (p_key, p_data);
	}

	/// <summary>
	/// The saved copy of a data set when its hash holds; otherwise the bundled copy, written in its
	/// place, with p_bRestored set so the caller can reset that data's version.
	/// </summary>
	public static string LoadOrRestore(SaveConstants.SaveDataTypes p_dataType, string p_path, string p_strPlayerPrefKey, string p_localFile, out bool p_bRestored)
	{
		string strPath = SaveConstants.APP_DATAPATH + p_path;
		// This is true when the file is missing or its contents no longer match the stored hash.
		p_bRestored = !ValidateHash(p_strPlayerPrefKey, strPath);
		if (!p_bRestored)
			return File.ReadAllText(strPath);
		string strData = Resources.Load<TextAsset>(p_localFile).text;
		// The restore write goes through the type-keyed SaveData, so the file and key actually
		// written come from p_dataType's switch case, not from p_path or p_strPlayerPrefKey.
		SaveData(p_dataType, strData);
		return strData;
	}

	/// <summary>
	/// This expects a full path, does no hash check, and returns the file's text run through
	/// QuickTool.Base64Decode.
	/// </summary>
	public static string LoadDecodedData(string p_path)
	{
		string strTmpData = File.ReadAllText (p_path);
		return QuickTool.Base64Decode(strTmpData);
	}

	/// <summary>
	/// Sets the data hash key.
	/// </summary>
	/// <param name="p_strKey">The preference key for the hash.</param>
	/// <param name="p_strData">The data to hash.</param>
	public static void SetDataHashKey(string p_strKey, string p_strData)
	{
		// After this call the key holds the hash of p_strData, so it has to match what was written
		// for ValidateHash to pass.
		string strSaveHashKey = QuickTool.Sha256 (p_strData);
		PlayerPrefs.SetString(p_strKey, strSaveHashKey);
	}
		

	public static string GetHashedData(string p_strKey)
	{
		return PlayerPrefs.GetString (p_strKey);
	}

	/// <summary>
	/// This is the only public way to write a data set; the private overload it calls handles both
	/// the file and its hash.
	/// </summary>
	public static void SaveData(SaveConstants.SaveDataTypes p_dataType, string p_data)
	{
		switch (p_dataType) 
		{
			
		case SaveConstants.SaveDataTypes.LocalChallenge:
			SaveData (SaveConstants.SAVE_LOCAL_CHALLENGE, p_data, SaveConstants.PK_HASHKEY_LOCALCHALLENGE);
			break;
		case SaveConstants.SaveDataTypes.LevelRewards:
			SaveData (SaveConstants.SAVE_LEVEL_REWARD_DATA, p_data, SaveConstants.PK_HASHKEY_LEVELREWARD);
			break;
		case SaveConstants.SaveDataTypes.Stadiums:
			SaveData (SaveConstants.SAVE_STADIUM_DATA, p_data, SaveConstants.PK_HASHKEY_STADIUM);
			break;
		case SaveConstants.SaveDataTypes.Packs:
			SaveData (SaveConstants.SAVE_PACKS_INFO, p_data, SaveConstants.PK_HASHKEY_PACK);
			break;
		case SaveConstants.SaveDataTypes.StarRating:
			SaveData (SaveConstants.SAVE_STAR_RATING_DATA, p_data, SaveConstants.PK_HASHKEY_STARRATING);
			break;
		case SaveConstants.SaveDataTypes.Boosts:
			SaveData (SaveConstants.SAVE_BOOST_INFO, p_data, SaveConstants.PK_HASHKEY_BOOST);
			break;
		default:
			break;
		}
	}
}
