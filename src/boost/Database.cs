/*
 * Builds and holds the game's boost catalogue as one shared instance reached through Instance().
 * LoadData merges a saved JSON file (names and prices) with BoostDataXml entries (art, rarity,
 * stat values, format) into BoostInfo objects keyed by boost number. LoadSavedBooster then copies
 * owned counts from SaveMngr onto those objects. Equip, consume, add and unequip calls change the
 * shared counts and the equipped boost in m_pCurBoost, and mirror each change into SaveMngr, so
 * LoadData must run before any of them.
 */
#define DEBUG_LEVEL_LOG

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;
using System.IO;

namespace boost {
public class Database
{
	/// <summary>
	/// Starts with an empty catalogue and no equipped boost; nothing is usable until LoadData fills
	/// the map.
	/// </summary>
	public Database(){
		m_pmapBoostInfo = new Dictionary<int, BoostInfo>();
		D.assert(m_pmapBoostInfo != null, 
			"boost::Database::Database -- Could not allocate Boost Info dictionary");
		m_plRarityInfo = new List<RarityInfo>();
		D.assert(m_plRarityInfo != null);
		m_pCurBoost = null;
		m_iMaxBoostId = 0;
	}
	/////////////
	#region Singleton
	static Database s_pSingletonInstance = null;
	
	/// <summary>
	/// Lazily builds the single instance the first time Instance() asks for it.
	/// </summary>
	static void Create()
	{
		if(s_pSingletonInstance == null)
		{
			s_pSingletonInstance = new Database();
		}
	}
	
	/// <summary>
	/// Drops the shared reference, so the next Instance() call builds a fresh, empty database that
	/// needs LoadData again.
	/// </summary>
	public static void Destroy()
	{
		if(s_pSingletonInstance != null)
		{
			s_pSingletonInstance = null;
		}
	}
	
	public static Database Instance()
	{
		Create();
		return s_pSingletonInstance;
	}

	~Database(){
	}

	#endregion

	/////////////
	#region private class Rarity
	class Rarity{
		/// <summary>
		/// Inclusive roll range for a rarity; LoadData builds one with 1 to 1000 for "rare".
		/// </summary>
		public string type;
		public int minRoll;
		public int maxRoll;
		
		public Rarity(){

		}

		public void init(string p_type,int p_minRoll,int p_maxRoll){
			type = p_type;
			minRoll = p_minRoll;
			maxRoll = p_maxRoll;
		}
	} // private class Rarity
	#endregion

	/////////////
	#region private class Boost
	class Boost{
		/// <summary>
		/// Flat holder for one merged boost row before it is turned into a BoostInfo.
		/// </summary>
		public string name;
		public string desc;
		public int number;
		public string currency;
		public int buy1;
		public int buy5;
		public string rarity;
		public string art;
		public float power;
		public float contact;
		public float coins;
		public float score;
		public float scoreBall;
		public float goldBall;
		public string fmt;
		
		public Boost(){
		}
		
		public void init(string p_name,string p_desc,int p_number,string p_currency, 
		                 int p_buy1, int p_buy5,string p_rarity,
		                 string p_art, float p_power, float p_contact, float p_coins,
		                 float p_score, float p_scoreBall, float p_goldBall, string p_fmt){
			name = p_name;
			desc = p_desc;
			number = p_number;
			currency = p_currency;
			buy1 = p_buy1;
			buy5 = p_buy5;
			rarity = p_rarity;
			art = p_art;
			power = p_power;
			contact = p_contact;
			coins = p_coins;
			score = p_score;
			scoreBall = p_scoreBall;
			goldBall = p_goldBall;
			fmt = p_fmt;
		}
	} // Boost
	#endregion

	/// <summary>
	/// Clears the map first so re-adding the same boost numbers through AddBoostInfo does not
	/// collide on duplicate keys.
	/// </summary>
	public void LoadData() {

		ClearBoostsData();

		string savedBoostsPath = SaveConstants.APP_DATAPATH + "/SaveData/Ym9vc3RzRGF0YQ==.bin";
		
		bool saveDataExists = File.Exists(savedBoostsPath);
		bool isHashValid = SaveUtils.ValidateHash("HashKeyBoost", savedBoostsPath);
		
		// A missing file or a failed hash check replaces the save with the bundled text asset,
		// marks the boost data as version "1.0", and reloads from the start, so the JSON below is
		// only read after the check passes.
		if (!saveDataExists || !isHashValid) {
			TextAsset SaveData = Resources.Load<TextAsset>("SaveDataTextFiles/Ym9vc3RzRGF0YQ==");
			
			SaveUtils.SaveData(SaveConstants.SaveDataTypes.Boosts, SaveData.text);
			SaveMngr.Instance.SetBoostVersion("1.0");
			LoadData();
			return;
		}
		
		string strSavedBoostsJson = File.ReadAllText(savedBoostsPath);
		JsonData boostDataJson = JsonMapper.ToObject(strSavedBoostsJson);
		
		JsonData boosts = boostDataJson["boosts"];
		
		// With no JSON boosts the method stops here, leaving the catalogue empty and no rarity
		// entry added.
		if(boosts.Count == 0) return;
		
		// Maps each boost id, as a string, to its name and its four price strings; a repeated id
		// makes Add throw.
		Dictionary<string,Dictionary<string,string>> boostsDictionary = new Dictionary<string,Dictionary<string,string>>();
		
		for (int i = 0; i < boosts.Count; i++) {
			JsonData boostJson = JsonMapper.ToObject(boosts[i].ToJson());		

			Dictionary<string,string> insideDataDict = new Dictionary<string, string>();
			string number = boostJson["id"].ToString ();
			string name = boostJson["name"].ToString();
			string coins_one = boostJson["coins_one"].ToString();
			string coins_five = boostJson["coins_five"].ToString();
			string bucks_one = boostJson["bucks_one"].ToString();
			string bucks_five = boostJson["bucks_five"].ToString();
			
			insideDataDict.Add ("name",name);
			insideDataDict.Add ("coins_one",coins_one);
			insideDataDict.Add ("coins_five",coins_five);
			insideDataDict.Add ("bucks_one",bucks_one);
			insideDataDict.Add ("bucks_five",bucks_five);
			boostsDictionary.Add(number,insideDataDict);
			
		}





		Database.Rarity rareRarity = new Database.Rarity();
		// Only this one rarity range is ever registered; see GetRarityInfo for how it is indexed.
		rareRarity.init("rare",1,1000);
		BoostDataXml boostData = BoostDataXml.Load();
		BoostDataXml.Boost[] xmlBoosts = boostData.boosts;
		Database.Boost[]boost = new Database.Boost[Constants.BOOST_COUNT];



		// Expects at least BOOST_COUNT XML entries, each with a number present in the JSON ids; a
		// number missing from the JSON makes the indexer throw.
		for(int i = 0;i<Constants.BOOST_COUNT;++i) {
			Dictionary<string,string> insideDataDict = boostsDictionary[xmlBoosts[i].number.ToString()];
			xmlBoosts[i].name = insideDataDict["name"];

			// Coin prices win unless coins_one is exactly "0": coins_one "250" gives currency
			// "coin" and buy1 250, while coins_one "0" with bucks_one "5" gives "buck" and buy1 5.
			if(insideDataDict["coins_one"]!="0"){
				xmlBoosts[i].currency = "coin";
				xmlBoosts[i].buy1 = int.Parse(insideDataDict["coins_one"]);
				xmlBoosts[i].buy5 = int.Parse(insideDataDict["coins_five"]);
				
			} else {
				xmlBoosts[i].currency = "buck";
				xmlBoosts[i].buy1 = int.Parse(insideDataDict["bucks_one"]);
				xmlBoosts[i].buy5 = int.Parse(insideDataDict["bucks_five"]);
				
			}
			
			Database.Boost boostEntry = new Database.Boost();
			boostEntry.init(xmlBoosts[i].name,xmlBoosts[i].desc,xmlBoosts[i].number,
			        xmlBoosts[i].currency,xmlBoosts[i].buy1,xmlBoosts[i].buy5,
			        xmlBoosts[i].rarity,
			        xmlBoosts[i].art,
			        xmlBoosts[i].power,xmlBoosts[i].contact,xmlBoosts[i].coins,
			        xmlBoosts[i].score,xmlBoosts[i].scoreBall,xmlBoosts[i].goldBall,
			        xmlBoosts[i].fmt);
			boost[i] = boostEntry;
		}
		
		m_plRarityInfo.Add(new RarityInfo(rareRarity.minRoll,rareRarity.maxRoll));
		
		for(int i = 0;i<Constants.BOOST_COUNT;++i){
			string name = boost[i].name;
			D.assert(name != null);
			string art = boost[i].art;
			D.assert(art != null);
			string desc = boost[i].desc;
			D.assert(desc != null);
			string currency = boost[i].currency;
			D.assert(currency !=null);
			string rarity = boost[i].rarity;
			D.assert(rarity != null);
			int number = boost[i].number;
			D.assert(number > 0);
			float power = boost[i].power;
			float contact = boost[i].contact;
			float coins = boost[i].coins;
			float goldBall = boost[i].goldBall;
			float scoreBall = boost[i].scoreBall;
			float score = boost[i].score;
			string fmt = boost[i].fmt;
			
			var eRarity = BoostRarity.BR_INVALID;
			
			// Only the exact strings "common" and "rare" map to a rarity; anything else stays
			// BR_INVALID and trips the range assert below.
			if (String.Compare(rarity, "common") == 0)
			{
				eRarity = BoostRarity.BR_COMMON;
			} else if (String.Compare(rarity, "rare") == 0)
			{
				eRarity = BoostRarity.BR_RARE;
			}
			D.assert((int)eRarity > -1 && (int)eRarity < (int) BoostRarity.BR_NUM);
			
			string l_name = name;
			D.assert(l_name != null);
			string l_desc = desc;
			D.assert(l_desc != null);
			string l_art = art;
			D.assert(l_art != null);
			BoostInfo l_pBoost = new BoostInfo(number, l_art, l_name, l_desc, currency,
			                                   eRarity, power, contact, coins, goldBall,scoreBall,score, fmt); 
			D.assert(l_pBoost != null);
			
			// Prices are not constructor arguments, so they are copied onto the BoostInfo
			// afterwards.
			l_pBoost.m_iBuyOneCost = boost[i].buy1;
			l_pBoost.m_iBuyFiveCost = boost[i].buy5;
			
			AddBoostInfo(l_pBoost);
		}
	}

	private void LoadBoosts()
	{
	}
	
	private void SaveBoosts()
	{
	}
	
	// #### BEGIN: BoostInfo Getters
	public BoostInfo GetBoostInfo(int p_iBoostNum)
	{
		return GetBoostInfo_Internal(p_iBoostNum);
	}
	
	/// <summary>
	/// Returns the live map itself, so changes made by callers act on the catalogue directly.
	/// </summary>
	public Dictionary<int, BoostInfo> GetAllBoostInfo()
	{
		return m_pmapBoostInfo;
	}
	
	/// <summary>
	/// Zero or negative numbers and numbers not in the map both yield null.
	/// </summary>
	private BoostInfo GetBoostInfo_Internal(int p_iBoostNum)
	{
		D.assert(m_pmapBoostInfo != null);
		if (m_pmapBoostInfo == null)
		{
			return null;
		}
		
		BoostInfo l_pBoost = null;
		
		D.assert(p_iBoostNum > 0);
		if (p_iBoostNum > 0)
		{
			m_pmapBoostInfo.TryGetValue(p_iBoostNum, out l_pBoost);
		}
		
		
		return l_pBoost;
	}
	// #### END: BoostInfo Getters
	
	public int GetMaxBoostId()
	{
		return m_iMaxBoostId;
	}
	
	/// <summary>
	/// Works on a copy so later SaveMngr writes cannot disturb the loop; the Keys and Values lists
	/// of an unchanged dictionary come out in matching order, so ids[i] pairs with amount[i].
	/// </summary>
	public void LoadSavedBooster()
	{
		
		
		// first we are going to copy the dictionary that contains the booster key and values. 
		Dictionary<int, int> saveBoosts = new Dictionary<int, int>(SaveMngr.Instance.GetBoosters());
		
		// we are going to make two lists one for the key and one for the values.
		List<int> ids =  saveBoosts.Keys.ToList();
		List<int> amount =  saveBoosts.Values.ToList();
		
		
		
		// check to see if we have any boosters saved in player's inventory. If none then just return.
		if(ids.Count <=0)return;
		
		
		// if we do have then go through the loop and
		for (int i = 0; i < ids.Count; i++)
		{
			
			// check if this is a valid boost from what we have in script.
			if(ids[i] >= 14)continue;
			// Ids of 14 or above are skipped by the check before this line.
			BoostInfo l_pBoostInfo = GetBoostInfo_Internal(ids[i]);

			if(l_pBoostInfo==null)
			{
				// The first id with no loaded entry ends the whole method, so later ids keep their
				// old counts and SavePlayerData is not reached.
				return;
			}

			l_pBoostInfo.m_uiNumOwned = amount[i];
			
			D.assert(l_pBoostInfo != null);
			D.assert(m_pmapBoostInfo != null);
			if (m_pmapBoostInfo == null)
			{
				return;
			}
			// The entry came from this map under the same number, so this writes back the same
			// object.
			if(m_pmapBoostInfo.ContainsKey(l_pBoostInfo.m_iNumber))
			{
				m_pmapBoostInfo[l_pBoostInfo.m_iNumber] = l_pBoostInfo;
			}
			else
			{
				m_pmapBoostInfo.Add(l_pBoostInfo.m_iNumber, l_pBoostInfo);
			}
			
			if (l_pBoostInfo.m_iNumber > m_iMaxBoostId)
			{
				m_iMaxBoostId = l_pBoostInfo.m_iNumber;
			}

			
		}

		SaveMngr.Instance.SavePlayerData();
	}
	
	/// <summary>
	/// Dictionary.Add throws if the number is already present; also raises m_iMaxBoostId, which
	/// ClearBoostsData does not reset.
	/// </summary>
	public void AddBoostInfo(BoostInfo p_pBoost)
	{
		D.assert(p_pBoost != null);
		if (p_pBoost == null)
		{
			return;
		}
		
		D.assert(m_pmapBoostInfo != null);
		if (m_pmapBoostInfo == null)
		{
			return;
		}
		
		m_pmapBoostInfo.Add(p_pBoost.m_iNumber, p_pBoost);
		
		if (p_pBoost.m_iNumber > m_iMaxBoostId)
		{
			m_iMaxBoostId = p_pBoost.m_iNumber;
		}
	}
	
	// #### BEGIN: RarityInfo Getters
	public RarityInfo GetRarityInfo(BoostRarity p_eRarityType)
	{
		RarityInfo l_pRarityInfo = null;
		
		// The rarity enum value is used as a list index; after one successful LoadData the list
		// holds a single entry, so only value 0 resolves and all others return null.
		if ((int)p_eRarityType > -1 && (int)p_eRarityType < (int) BoostRarity.BR_NUM
		    && m_plRarityInfo != null && m_plRarityInfo.Count > 0
		    && (int)p_eRarityType < m_plRarityInfo.Count)
		{
			l_pRarityInfo = m_plRarityInfo[(int)p_eRarityType];
		}
		
		return l_pRarityInfo;
	}
	// #### END: RarityInfo Getters
	
	public void EquipBoost(int p_iBoostNum)
	{
		// Marks the boost as equipped without taking a copy out of the owned count.
		BoostInfo l_pBoost = GetBoostInfo_Internal(p_iBoostNum);
		D.assert(l_pBoost != null);
		D.assert(l_pBoost.m_uiNumOwned > 0);
		
		m_pCurBoost = l_pBoost;

		SaveMngr.Instance.EquipBooster(p_iBoostNum);
	}
	
	public void RemoveBoost()
	{
		m_pCurBoost = null;
		SaveMngr.Instance .UnequipBooster();
	}
	
	public BoostInfo GetCurrentEquippedBoost()
	{
		return m_pCurBoost;
	}
	
	public bool IsBoostEquipped()
	{
		return (GetCurrentEquippedBoost() != null);
	}
	
	// It will use the currently equipped boost, if there is one
	public void ConsumeCurrentBoost()
	{
		// Takes one copy and saves; when the count reaches zero the boost is unequipped here and
		// in SaveMngr. Example: owned 1 becomes 0, is saved, then m_pCurBoost is cleared.
		if(m_pCurBoost == null) return;

		if (m_pCurBoost.m_uiNumOwned > 0)
		{
			--m_pCurBoost.m_uiNumOwned;
			SaveMngr.Instance.SetBoosters(m_pCurBoost.m_iNumber, m_pCurBoost.m_uiNumOwned);
			SaveMngr.Instance.Save();
		}
		else
		{
			m_pCurBoost = null;
			SaveMngr.Instance .UnequipBooster();
		}

		if(m_pCurBoost != null && m_pCurBoost.m_uiNumOwned <= 0)
		{
			m_pCurBoost = null;
			SaveMngr.Instance .UnequipBooster();
		}

	}

	// It will use the number chosen in the shop
	public void ConsumeMarkedBoost(int p_iBoostNumber)
	{
		
		// Works on the boost picked by number rather than on m_pCurBoost, which this method leaves
		// unchanged.
		BoostInfo l_pBoost = GetBoostInfo_Internal(p_iBoostNumber);
		
		D.assert(l_pBoost != null);
		D.assert(l_pBoost.m_uiNumOwned > 0);
		
		if(l_pBoost == null) return;
		
		// Owned 2 becomes 1, is saved and equipped in SaveMngr; owned 1 becomes 0, is equipped and
		// saved, then unequipped in SaveMngr by the check below.
		if (l_pBoost.m_uiNumOwned > 0)
		{
			--l_pBoost.m_uiNumOwned;
			SaveMngr.Instance.SetBoosters(l_pBoost.m_iNumber, l_pBoost.m_uiNumOwned);
			SaveMngr.Instance.EquipBooster(l_pBoost.m_iNumber);
			SaveMngr.Instance.Save();
		}
		else
		{
			l_pBoost = null;
			SaveMngr.Instance.UnequipBooster();
		}
		
		if(l_pBoost != null && l_pBoost.m_uiNumOwned <= 0)
		{
			l_pBoost = null;
			SaveMngr.Instance.UnequipBooster();
		}
	}
	
	// #### BEGIN: Save/Load Methods
	
	public void AddAnotherCopy(int p_iBoostNum, int p_iNumToAdd)
	{
		// Updates SaveMngr first, then the in-memory count, then writes player data.
		D.assert(p_iNumToAdd >= 0);
		
		SaveMngr.Instance.AddBoosters(p_iBoostNum, p_iNumToAdd);
		
		BoostInfo l_pBoostInfo = GetBoostInfo_Internal(p_iBoostNum);
		D.assert(l_pBoostInfo != null);
		l_pBoostInfo.m_uiNumOwned +=p_iNumToAdd;
		SaveMngr.Instance.SavePlayerData();
	}
	
	// #### END: Save/Load Methods

	public uint GetNumBoostTypesOwned()
	{
		// Counts boost kinds with at least one copy, not the copies themselves.
		uint uiNumTypesOwned = 0;
		
		foreach (KeyValuePair<int, BoostInfo> pair in m_pmapBoostInfo)
		{
			if(pair.Value != null && pair.Value.m_uiNumOwned > 0)
			{
				++uiNumTypesOwned;
			}
		}
		
		return uiNumTypesOwned;
	}
	
	public int GetNumBoostOwned()
	{
		// Sums copies across all boost kinds.
		int uiNumBoostsOwned = 0;
		
		foreach (KeyValuePair<int, BoostInfo> pair in m_pmapBoostInfo)
		{
			if(pair.Value != null)
			{
				uiNumBoostsOwned += pair.Value.m_uiNumOwned;
			}
		}
		
		return uiNumBoostsOwned;
	}
	
	
	// Remove all boosts from the players inventory
	public void ClearBoosts()
	{
		// Zeroes counts in memory and unequips in SaveMngr; m_pCurBoost and the saved counts are
		// not touched here.
		foreach (KeyValuePair<int, BoostInfo> pair in m_pmapBoostInfo)
		{
			if(pair.Value != null)
			{
				pair.Value.m_uiNumOwned = 0;
			}
		}
		
		SaveMngr.Instance.UnequipBooster();
	}

	public void ClearBoostsData()
	{
		// Empties only the boost map; the rarity list and m_iMaxBoostId keep their values.
		m_pmapBoostInfo.Clear();
	}
	
	// In Shop, un-equip current boost, add boost back to inventory
	public void UnequipCurrentBoost()
	{
		// Add a boost back to the player's inventory
		if(m_pCurBoost == null) return;

		// This returns the copy that consuming took. The new count is passed to SetBoosters
		// here.
		++m_pCurBoost.m_uiNumOwned;
		// The count is saved before the equip state is dropped, so SaveMngr holds the returned
		// copy.
		SaveMngr.Instance.SetBoosters(m_pCurBoost.m_iNumber, m_pCurBoost.m_uiNumOwned);
		m_pCurBoost = null;
		SaveMngr.Instance.UnequipBooster();
		
		// Keep Save Mngr equip copy in sync

	}
	
	/// <summary>
	/// Indexed by the integer value of BoostRarity; LoadData appends one entry per successful load.
	/// </summary>
	private List<RarityInfo>m_plRarityInfo;
	/// <summary>
	/// Keyed by BoostInfo.m_iNumber; holds the same objects that m_pCurBoost points to, so count
	/// changes show in both.
	/// </summary>
	private Dictionary<int, BoostInfo> m_pmapBoostInfo;
	
	/// <summary>
	/// The boost currently equipped, or null.
	/// </summary>
	private BoostInfo m_pCurBoost;
	
	/// <summary>
	/// Highest boost number added so far.
	/// </summary>
	private int m_iMaxBoostId;
} // class Database
} // namespace boost
