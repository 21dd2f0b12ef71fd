using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using LitJson;
using challenge;

/// <summary>
/// The persistence hub: currency, cards and boosters, equip slots, stadium progress, active
/// challenges, misc counters, user settings, data versions and server account ids. Each part is
/// plain JSON in persistentDataPath/SaveData/index01..05.bin, read back only when its SHA-256
/// matches the HashKeySave* key in PlayerPrefs. Stadium and game numbers are one-based.
/// </summary>
public class SaveMngr
{
	private const string SAVE_FOLDER			= "/SaveData/";
	private const string SAVE_PLAYER			= "index01.bin";
	private const string SAVE_STADIUM			= "index02.bin";
	private const string SAVE_CHALLENGE			= "index03.bin";
	private const string SAVE_MISC				= "index04.bin";
	private const string SAVE_USER_SETTINGS		= "index05.bin";

	private const int STADIUM_COUNT = 6;

	// Saved parts as written to disk; a field missing from a file keeps the default below.
	private class PlayerSave
	{
		public int coins, bucks, equipBooster, userID;
		public int cardSlots = 1;
		public int[] cards = new int[0], boosters = new int[0];	// id, count pairs
		public int[] equipCards = new int[3];						// card id per slot, 0 = empty
		public bool firstRun = true;
		public string facebookID = string.Empty, username = string.Empty, reefUUID = string.Empty, reefToken = string.Empty;
		public string dataVersion = Constants.DEFAULT_DATA_VERSION, packsVer = Constants.DEFAULT_DATA_VERSION,
			boostVer = Constants.DEFAULT_DATA_VERSION, levelRewardVer = Constants.DEFAULT_DATA_VERSION,
			starRatingVer = Constants.DEFAULT_DATA_VERSION, localChallengeVer = Constants.DEFAULT_DATA_VERSION,
			stadiumDataVer = Constants.DEFAULT_DATA_VERSION, swipeDataVer = Constants.DEFAULT_DATA_VERSION;
		public double swipePower = 2.0, swipeAccuracy = 0.5, swipeScale = 1.0;
	}

	private class GameSave { public int game, score, distance, stars; }

	private class StadiumSave
	{
		public bool unlock;
		public int game, score, distance;
		public GameSave[] games = new GameSave[0];
	}

	private class SlotSave
	{
		public int id, rewardType = -1, rewardValue = -1;
		public int[] values = new int[0];
	}

	private class ChallengeSave
	{
		public SlotSave[] slots = new SlotSave[0];
		public int uniqueID, challengeID, currentValue, targetValue, coins, bucks;
		public string description, cards, booster, deadline, time;
	}

	private class MiscSave { public int stadiumClaimed, stadiumNotified, ratingReward; }

	private static SaveMngr s_instance = null;

	private string m_strDataPath;
	private PlayerSave m_player;
	private MiscSave m_misc;
	private Dictionary<int, int> m_dictCards;
	private Dictionary<int, int> m_dictBoosters;
	private Dictionary<int, SavedStadiumInfo> m_dictStadiums;
	private int[] m_aiStadiumBucksCost = (int[])Constants.COST_UNLOCK_STADIUM.Clone();
	private int[] m_aiStadiumStarCost = (int[])Constants.STAR_UNLOCK_STADIUM.Clone();
	private bool m_bWillReload;

	/// <summary>
	/// Loaded from disk on first use, so parts used before GameLoopMngr calls Load (challenges,
	/// data versions) see the saved state. A different data folder (a new boot in tests) gets a
	/// fresh manager.
	/// </summary>
	public static SaveMngr Instance
	{
		get
		{
			if (s_instance == null || s_instance.m_strDataPath != Application.persistentDataPath)
			{
				s_instance = new SaveMngr();
				s_instance.Load();
			}
			return s_instance;
		}
	}

	public int StadiumClaimed { get { return m_misc.stadiumClaimed; } set { m_misc.stadiumClaimed = value; } }
	public int StadiumNotified { get { return m_misc.stadiumNotified; } set { m_misc.stadiumNotified = value; } }
	public int UserID { get { return m_player.userID; } set { m_player.userID = value; } }
	public string ReefUUID { get { return m_player.reefUUID; } set { m_player.reefUUID = value; } }
	public string ReefToken { get { return m_player.reefToken; } set { m_player.reefToken = value; } }
	public string DataVersion { get { return m_player.dataVersion; } set { m_player.dataVersion = value; } }

#region LOAD / SAVE
	/// <summary>
	/// Replaces everything held with what is on disk; a missing or tampered part gives defaults.
	/// </summary>
	public void Load()
	{
		m_strDataPath = Application.persistentDataPath;

		string strData = ReadPart(SAVE_PLAYER, SaveConstants.PK_HASHKEY_SAVE_PLAYER);
		m_player = strData != null ? JsonMapper.ToObject<PlayerSave>(strData) : new PlayerSave();
		m_dictCards = ToDictionary(m_player.cards);
		m_dictBoosters = ToDictionary(m_player.boosters);

		strData = ReadPart(SAVE_MISC, SaveConstants.PK_HASHKEY_SAVE_MISC);
		m_misc = strData != null ? JsonMapper.ToObject<MiscSave>(strData) : new MiscSave();

		ResetProgress();
		strData = ReadPart(SAVE_STADIUM, SaveConstants.PK_HASHKEY_SAVE_STADIUM);
		if (strData != null)
		{
			StadiumSave[] aStadiums = JsonMapper.ToObject<StadiumSave[]>(strData);
			for (int i = 0; i < aStadiums.Length; ++i)
			{
				SavedStadiumInfo info = NewStadium(aStadiums[i].unlock);
				info.iGame = aStadiums[i].game;
				info.iScore = aStadiums[i].score;
				info.iDistance = aStadiums[i].distance;
				foreach (GameSave game in aStadiums[i].games)
				{
					info.DictData[game.game] = NewGame(game.score, game.distance, game.stars);
				}
				m_dictStadiums[i + 1] = info;
			}
		}
		m_bWillReload = false;

		strData = ReadPart(SAVE_USER_SETTINGS, SaveConstants.PK_HASHKEY_SAVE_USER_SETTINGS);
		if (strData != null)
		{
			UserSettingsManager.Instance.ConvertFromJSON(JsonMapper.ToObject(strData));
		}
	}

	/// <summary>
	/// Stadium costs from the downloaded stadium data, else from the bundled copy (written out as
	/// the other data loaders do); Constants' costs stay when neither exists.
	/// </summary>
	public void LoadStadiumData()
	{
		bool bRestored;
		string strData = SaveUtils.LoadOrRestore(SaveConstants.SaveDataTypes.Stadiums, SaveConstants.SAVE_STADIUM_DATA, SaveConstants.PK_HASHKEY_STADIUM, SaveConstants.LOCALFILE_STADIUM, out bRestored);
		if (bRestored)
		{
			SetStadiumDataVer(Constants.DEFAULT_DATA_VERSION);
		}

		JsonData stadiums = JsonMapper.ToObject(strData)["stadiums"];
		for (int i = 0; i < stadiums.Count; ++i)
		{
			int iIndex = Convert.ToInt32(stadiums[i]["stadium"].ToString()) - 1;
			m_aiStadiumStarCost[iIndex] = Convert.ToInt32(stadiums[i]["star_cost"].ToString());
			m_aiStadiumBucksCost[iIndex] = Convert.ToInt32(stadiums[i]["bucks_cost"].ToString());
		}
	}

	public void Save()
	{
		SavePlayerData();
		SaveProgress();
		SaveMiscData();
		SaveUserSettings();
		if (challenge.Database.Instance() != null)
		{
			challenge.Database.Instance().SaveActiveChallenges();
		}
	}

	public void SavePlayerData()
	{
		m_player.cards = ToPairs(m_dictCards);
		m_player.boosters = ToPairs(m_dictBoosters);
		WritePart(SAVE_PLAYER, SaveConstants.PK_HASHKEY_SAVE_PLAYER, JsonMapper.ToJson(m_player));
	}

	public void SaveProgress()
	{
		StadiumSave[] aStadiums = new StadiumSave[STADIUM_COUNT];
		for (int i = 0; i < STADIUM_COUNT; ++i)
		{
			SavedStadiumInfo info = GetCurrentStadiumData(i + 1);
			List<GameSave> games = new List<GameSave>();
			foreach (KeyValuePair<int, SavedStadiumData> pair in info.DictData)
			{
				games.Add(new GameSave { game = pair.Key, score = pair.Value.iScore, distance = pair.Value.iDistance, stars = pair.Value.iStars });
			}
			aStadiums[i] = new StadiumSave { unlock = info.bUnlock, game = info.iGame, score = info.iScore, distance = info.iDistance, games = games.ToArray() };
		}
		WritePart(SAVE_STADIUM, SaveConstants.PK_HASHKEY_SAVE_STADIUM, JsonMapper.ToJson(aStadiums));
	}

	public void SaveMiscData()
	{
		WritePart(SAVE_MISC, SaveConstants.PK_HASHKEY_SAVE_MISC, JsonMapper.ToJson(m_misc));
	}

	/// <summary>
	/// Stores UserSettingsManager's property list (its upload body without the "properties=").
	/// </summary>
	public void SaveUserSettings()
	{
		string strJson = UserSettingsManager.Instance.ConvertToJSON();
		WritePart(SAVE_USER_SETTINGS, SaveConstants.PK_HASHKEY_SAVE_USER_SETTINGS, strJson.Substring(strJson.IndexOf('=') + 1));
	}

	/// <summary>
	/// Reads the challenge save itself, so it works before Load. Slots without a saved challenge
	/// are left for challenge.Database to fill.
	/// </summary>
	public void LoadActiveChallenges(ref Progress[] p_apChallenges, ref CachedReward[] p_aRewards, ref WeeklyChallengeData p_weekly)
	{
		string strData = ReadPart(SAVE_CHALLENGE, SaveConstants.PK_HASHKEY_SAVE_CHALLENGE);
		if (strData == null)
		{
			return;
		}

		ChallengeSave save = JsonMapper.ToObject<ChallengeSave>(strData);
		for (int i = 0; i < save.slots.Length && i < p_apChallenges.Length; ++i)
		{
			SlotSave slot = save.slots[i];
			if (slot.id <= 0)
			{
				continue;
			}
			LevelChallengeProgress progress = new LevelChallengeProgress(challenge.Database.Instance().FindData(slot.id));
			List<LevelChallengeProgress.TargetProgress> targets = progress.GetProgress();
			for (int t = 0; t < targets.Count && t < slot.values.Length; ++t)
			{
				targets[t].m_iCurValue = slot.values[t];
			}
			p_apChallenges[i] = progress;
			p_aRewards[i].rewardType = slot.rewardType;
			p_aRewards[i].rewardValue = slot.rewardValue;
		}

		WeeklyChallengeData weekly = new WeeklyChallengeData();
		weekly.iUniqueID = save.uniqueID;
		weekly.iChallengeID = save.challengeID;
		weekly.iCurrentValue = save.currentValue;
		weekly.iTargetValue = save.targetValue;
		weekly.iCoins = save.coins;
		weekly.iBucks = save.bucks;
		weekly.strDescription = save.description;
		weekly.strCards = save.cards;
		weekly.strBooster = save.booster;
		weekly.dtDeadline = DateTime.Parse(save.deadline, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		weekly.dtTime = DateTime.Parse(save.time, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		p_weekly = weekly;
	}

	public void SaveActiveChallenges(Progress[] p_apChallenges, CachedReward[] p_aRewards, WeeklyChallengeData p_weekly)
	{
		ChallengeSave save = new ChallengeSave();
		save.slots = new SlotSave[p_apChallenges.Length];
		for (int i = 0; i < p_apChallenges.Length; ++i)
		{
			save.slots[i] = new SlotSave();
			LevelChallengeProgress progress = p_apChallenges[i] as LevelChallengeProgress;
			if (progress != null)
			{
				save.slots[i].id = progress.GetID();
				save.slots[i].values = progress.GetProgress().ConvertAll(target => target.m_iCurValue).ToArray();
				save.slots[i].rewardType = p_aRewards[i].rewardType;
				save.slots[i].rewardValue = p_aRewards[i].rewardValue;
			}
		}

		save.uniqueID = p_weekly.iUniqueID;
		save.challengeID = p_weekly.iChallengeID;
		save.currentValue = p_weekly.iCurrentValue;
		save.targetValue = p_weekly.iTargetValue;
		save.coins = p_weekly.iCoins;
		save.bucks = p_weekly.iBucks;
		save.description = p_weekly.strDescription;
		save.cards = p_weekly.strCards;
		save.booster = p_weekly.strBooster;
		save.deadline = p_weekly.dtDeadline.ToString("o", CultureInfo.InvariantCulture);
		save.time = p_weekly.dtTime.ToString("o", CultureInfo.InvariantCulture);
		WritePart(SAVE_CHALLENGE, SaveConstants.PK_HASHKEY_SAVE_CHALLENGE, JsonMapper.ToJson(save));
	}

	/// <summary>
	/// After a cloud restore replaced the progress, the screen is rebuilt from the saved data.
	/// </summary>
	public void CheckIfWillReload()
	{
		if (m_bWillReload)
		{
			GameLoopMngr.Instance.ReloadScreen();
		}
	}
#endregion LOAD / SAVE

#region CURRENCY, CARDS, BOOSTERS
	public int GetCurrency(Currency p_eCurrency)
	{
		return p_eCurrency == Currency.eCOINS ? m_player.coins : m_player.bucks;
	}

	/// <summary>
	/// PlayerDataMngr owns the running total; this copies its current value into the save.
	/// </summary>
	public void AddCurrency(Currency p_eCurrency)
	{
		if (p_eCurrency == Currency.eCOINS)
			m_player.coins = PlayerDataMngr.Instance.Coins;
		else
			m_player.bucks = PlayerDataMngr.Instance.Bucks;
	}

	/// <summary>
	/// Adds to the saved amount only; CardPackOpenOverlay credits the difference to PlayerDataMngr.
	/// </summary>
	public void AddCurrency(Currency p_eCurrency, int p_iAmount)
	{
		if (p_eCurrency == Currency.eCOINS)
			m_player.coins += p_iAmount;
		else
			m_player.bucks += p_iAmount;
	}

	public Dictionary<int, int> GetCards()
	{
		return m_dictCards;
	}

	public void AddCards(int p_iCardID)
	{
		int iCount;
		m_dictCards.TryGetValue(p_iCardID, out iCount);
		m_dictCards[p_iCardID] = iCount + 1;
		SavePlayerData();
	}

	public void ResetCards()
	{
		m_dictCards.Clear();
		UnequipCards();
		card.Database.Instance().ClearCards();
	}

	public Dictionary<int, int> GetBoosters()
	{
		return m_dictBoosters;
	}

	public void AddBoosters(int p_iBoostNum, int p_iNumToAdd)
	{
		int iCount;
		m_dictBoosters.TryGetValue(p_iBoostNum, out iCount);
		m_dictBoosters[p_iBoostNum] = iCount + p_iNumToAdd;
	}

	public void SetBoosters(int p_iBoostNum, int p_iNumOwned)
	{
		m_dictBoosters[p_iBoostNum] = p_iNumOwned;
	}

	public int GetEquipCard(int p_iSlot) { return m_player.equipCards[p_iSlot]; }
	public void EquipCard(int p_iSlot, int p_iCardID) { m_player.equipCards[p_iSlot] = p_iCardID; }
	public void UnequipCard(int p_iSlot) { m_player.equipCards[p_iSlot] = 0; SavePlayerData(); }
	public void UnequipCards() { Array.Clear(m_player.equipCards, 0, m_player.equipCards.Length); }
	public int GetEquipBooster() { return m_player.equipBooster; }
	public void EquipBooster(int p_iBoostNum) { m_player.equipBooster = p_iBoostNum; SavePlayerData(); }
	public void UnequipBooster() { m_player.equipBooster = 0; SavePlayerData(); }
	public int GetCardSlots() { return m_player.cardSlots; }
	public void SetCardSlots(int p_iSlots) { m_player.cardSlots = p_iSlots; }
#endregion CURRENCY, CARDS, BOOSTERS

#region STADIUM PROGRESS
	/// <summary>
	/// Records a game and opens it. Each game keeps its best score, distance and stars; the
	/// stadium keeps its furthest game and best score and distance. The flag unlocks the stadium
	/// and never locks it again (first-run seeding passes false for stadiums 2 to 6).
	/// </summary>
	public void SetStadium(int p_iStage, int p_iGame, int p_iScore, int p_iDistance, int p_iStars, bool p_bUnlock = true)
	{
		SavedStadiumInfo info = GetCurrentStadiumData(p_iStage);
		SavedStadiumData data = GetSpecificGameData(p_iStage, p_iGame);
		info.DictData[p_iGame] = NewGame(Math.Max(data.iScore, p_iScore), Math.Max(data.iDistance, p_iDistance), Math.Max(data.iStars, p_iStars));
		info.bUnlock = info.bUnlock || p_bUnlock;
		info.iGame = Math.Max(info.iGame, p_iGame);
		info.iScore = Math.Max(info.iScore, p_iScore);
		info.iDistance = Math.Max(info.iDistance, p_iDistance);
		m_dictStadiums[p_iStage] = info;
	}

	public SavedStadiumInfo GetCurrentStadiumData(int p_iStage)
	{
		SavedStadiumInfo info;
		return m_dictStadiums.TryGetValue(p_iStage, out info) ? info : NewStadium(false);
	}

	public SavedStadiumData GetSpecificGameData(int p_iStage, int p_iGame)
	{
		SavedStadiumData data;
		return GetCurrentStadiumData(p_iStage).DictData.TryGetValue(p_iGame, out data) ? data : NewGame(0, 0, 0);
	}

	public int GetSpecificGameDistance(int p_iStage, int p_iGame)
	{
		return GetSpecificGameData(p_iStage, p_iGame).iDistance;
	}

	public bool IsGameUnlock(int p_iStage, int p_iGame)
	{
		SavedStadiumInfo info = GetCurrentStadiumData(p_iStage);
		return info.bUnlock && info.DictData.ContainsKey(p_iGame);
	}

	/// <summary>
	/// The furthest unlocked stadium and its furthest game.
	/// </summary>
	public LatestGameProgress GetLatestProgress()
	{
		int iStadium = STADIUM_COUNT;
		while (iStadium > 1 && !GetCurrentStadiumData(iStadium).bUnlock)
		{
			--iStadium;
		}
		LatestGameProgress latest = new LatestGameProgress();
		latest.iStadium = iStadium;
		latest.iGame = GetCurrentStadiumData(iStadium).iGame;
		return latest;
	}

	/// <summary>
	/// Back to the first-run state: game 1 of every stadium, only stadium 1 unlocked.
	/// </summary>
	public void ResetProgress()
	{
		m_dictStadiums = new Dictionary<int, SavedStadiumInfo>();
		for (int i = 1; i <= STADIUM_COUNT; ++i)
		{
			SetStadium(i, 1, 0, 0, 0, i == 1);
		}
		m_bWillReload = true;
	}

	/// <summary>
	/// Logout: wipes currency, items, equips, account ids, misc and stadium progress, saved at
	/// once since the caller reloads the screen from disk. Data versions and swipe settings stay.
	/// </summary>
	public void ResetAllProgress()
	{
		m_player.coins = 0;
		m_player.bucks = 0;
		m_dictCards.Clear();
		m_dictBoosters.Clear();
		UnequipCards();
		UnequipBooster();
		m_player.cardSlots = 1;
		m_player.facebookID = m_player.username = m_player.reefUUID = m_player.reefToken = string.Empty;
		m_player.userID = 0;
		m_misc = new MiscSave();
		ResetProgress();
		SavePlayerData();
		SaveProgress();
		SaveMiscData();
		if (PlayerDataMngr.Instance != null)
		{
			PlayerDataMngr.Instance.LoadPlayerData();
		}
	}

	/// <summary>
	/// Upload body: progress=[{"stage_id","score_per_game","distance_per_game","is_unlock"}] for
	/// stadiums 1..6 in order, the per-game lists comma separated for games 1..iGame; the shape the
	/// progress download reads back.
	/// </summary>
	public string ConvertStageProgToJson()
	{
		JsonData progress = new JsonData();
		progress.SetJsonType(JsonType.Array);
		for (int i = 1; i <= STADIUM_COUNT; ++i)
		{
			SavedStadiumInfo info = GetCurrentStadiumData(i);
			string[] astrScores = new string[info.iGame];
			string[] astrDistances = new string[info.iGame];
			for (int game = 1; game <= info.iGame; ++game)
			{
				astrScores[game - 1] = GetSpecificGameData(i, game).iScore.ToString();
				astrDistances[game - 1] = GetSpecificGameData(i, game).iDistance.ToString();
			}
			JsonData stage = new JsonData();
			stage["stage_id"] = i;
			stage["score_per_game"] = string.Join(",", astrScores);
			stage["distance_per_game"] = string.Join(",", astrDistances);
			stage["is_unlock"] = info.bUnlock;
			progress.Add(stage);
		}
		return "progress=" + progress.ToJson();
	}

	/// <summary>
	/// Upload body in the shape the misc download reads back.
	/// </summary>
	public string MiscProgress()
	{
		return "properties=[{\"property_key\":\"stadium_notified\",\"property_value\":" + m_misc.stadiumNotified
			+ "},{\"property_key\":\"stadium_claimed\",\"property_value\":" + m_misc.stadiumClaimed + "}]";
	}

	/// <summary>
	/// p_iStadium is the zero-based stadium index, as for Constants.COST_UNLOCK_STADIUM.
	/// </summary>
	public int GetStadiumBucksCost(int p_iStadium) { return m_aiStadiumBucksCost[p_iStadium]; }
	public int GetStadiumStarCost(int p_iStadium) { return m_aiStadiumStarCost[p_iStadium]; }
#endregion STADIUM PROGRESS

#region SETTINGS, VERSIONS, ACCOUNT
	public bool IsFirstRun() { return m_player.firstRun; }
	public void SetFirstRun(bool p_bFirstRun) { m_player.firstRun = p_bFirstRun; }

	public void SetRatingReward(int p_iCoins)
	{
		m_misc.ratingReward = p_iCoins;
		SaveMiscData();
	}
	public int GetRatingReward() { return m_misc.ratingReward; }

	public float GetSwipePower() { return (float)m_player.swipePower; }
	public float GetSwipeAccuracy() { return (float)m_player.swipeAccuracy; }
	public float GetSwipeScale() { return (float)m_player.swipeScale; }

	/// <summary>
	/// Takes the swipe-settings download body {"power":n,"accuracy":n,"scale":n}; a value that is
	/// missing, or a body that is empty or not an object, keeps the current setting.
	/// </summary>
	public void SetNewSwipeData(string p_strData)
	{
		JsonData json = string.IsNullOrEmpty(p_strData) ? null : JsonMapper.ToObject(p_strData);
		if (json == null || !json.IsObject)
		{
			return;
		}
		m_player.swipePower = ReadNumber(json, "power", m_player.swipePower);
		m_player.swipeAccuracy = ReadNumber(json, "accuracy", m_player.swipeAccuracy);
		m_player.swipeScale = ReadNumber(json, "scale", m_player.swipeScale);
	}

	// Version setters save at once: the data loaders set them before GameLoopMngr calls Load.
	public string GetPacksVersion() { return m_player.packsVer; }
	public void SetPacksVersion(string p_strVersion) { m_player.packsVer = p_strVersion; SavePlayerData(); }
	public string GetBoostVersion() { return m_player.boostVer; }
	public void SetBoostVersion(string p_strVersion) { m_player.boostVer = p_strVersion; SavePlayerData(); }
	public string GetLevelRewardVersion() { return m_player.levelRewardVer; }
	public void SetLevelRewardVersion(string p_strVersion) { m_player.levelRewardVer = p_strVersion; SavePlayerData(); }
	public string GetStarRatingVersion() { return m_player.starRatingVer; }
	public void SetStarRatingVersion(string p_strVersion) { m_player.starRatingVer = p_strVersion; SavePlayerData(); }
	public string GetLocalChallengeVersion() { return m_player.localChallengeVer; }
	public void SetLocalChallengeVersion(string p_strVersion) { m_player.localChallengeVer = p_strVersion; SavePlayerData(); }
	public string GetStadiumDataVersion() { return m_player.stadiumDataVer; }
	public void SetStadiumDataVer(string p_strVersion) { m_player.stadiumDataVer = p_strVersion; SavePlayerData(); }
	public string GetSwipeDataVersion() { return m_player.swipeDataVer; }
	public void SetSwipeDataVer(string p_strVersion) { m_player.swipeDataVer = p_strVersion; SavePlayerData(); }

	// The Facebook link is set by CYVERAFacebookMngr on login and kept across runs.
	public string GetFacebookLinkedID() { return m_player.facebookID; }
	public void SetFacebookLinkedID(string p_strID) { m_player.facebookID = p_strID; SavePlayerData(); }
	public string GetUsername() { return m_player.username; }
	public void SetUsername(string p_strName) { m_player.username = p_strName; SavePlayerData(); }

	public void ResetReefUUID() { m_player.reefUUID = string.Empty; }
#endregion SETTINGS, VERSIONS, ACCOUNT

#region HELPERS
	private string ReadPart(string p_strFile, string p_strHashKey)
	{
		string strPath = m_strDataPath + SAVE_FOLDER + p_strFile;
		return SaveUtils.ValidateHash(p_strHashKey, strPath) ? File.ReadAllText(strPath) : null;
	}

	private void WritePart(string p_strFile, string p_strHashKey, string p_strData)
	{
		File.WriteAllText(m_strDataPath + SAVE_FOLDER + p_strFile, p_strData);
		SaveUtils.SetDataHashKey(p_strHashKey, p_strData);
		PlayerPrefs.Save();
	}

	private static SavedStadiumInfo NewStadium(bool p_bUnlock)
	{
		SavedStadiumInfo info = new SavedStadiumInfo();
		info.bUnlock = p_bUnlock;
		info.DictData = new Dictionary<int, SavedStadiumData>();
		return info;
	}

	private static SavedStadiumData NewGame(int p_iScore, int p_iDistance, int p_iStars)
	{
		SavedStadiumData data = new SavedStadiumData();
		data.iScore = p_iScore;
		data.iDistance = p_iDistance;
		data.iStars = p_iStars;
		return data;
	}

	private static int[] ToPairs(Dictionary<int, int> p_dict)
	{
		List<int> list = new List<int>();
		foreach (KeyValuePair<int, int> pair in p_dict)
		{
			list.Add(pair.Key);
			list.Add(pair.Value);
		}
		return list.ToArray();
	}

	private static Dictionary<int, int> ToDictionary(int[] p_aiPairs)
	{
		Dictionary<int, int> dict = new Dictionary<int, int>();
		for (int i = 0; i + 1 < p_aiPairs.Length; i += 2)
		{
			dict[p_aiPairs[i]] = p_aiPairs[i + 1];
		}
		return dict;
	}

	private static double ReadNumber(JsonData p_json, string p_strKey, double p_fDefault)
	{
		if (!p_json.ContainsKey(p_strKey))
		{
			return p_fDefault;
		}
		JsonData value = p_json[p_strKey];
		return value.IsDouble ? (double)value : value.IsInt ? (int)value : value.IsLong ? (long)value
			: double.Parse(value.ToString(), CultureInfo.InvariantCulture);
	}
#endregion HELPERS
}
