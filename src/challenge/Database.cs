/*
 * Holds the challenge definitions, three active challenge slots with one cached reward each, and
 * one weekly event challenge, and saves them through SaveMngr. The expected order is Create,
 * Reset, LoadData or LoadDataFromXml, then LoadActiveChallenges, which restores saved slots and
 * fills empty ones from GetPotentialChallenges. During play, UpdateLevelChallengeProgress advances
 * every level slot and the weekly challenge and raises completedChallenge with the slot index. The
 * slot stays filled until UpdateChallenges records it in the session history, refills it, rolls a
 * new reward and saves. Several methods call Instance() rather than using this, so they act on the
 * singleton.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;

using LitJson;

namespace challenge
{
    /// The purpose of this class is to load all possible challenges from an
    /// xml or json file.  To create the challenge instances, we choose a
    /// challenge and add an instance of it to m_apCurrentChallenges.  We
    /// always keep CHALLENGE_NUM_ACTIVE_AT_ONCE instances of challenges
    /// in this data structure.  Here's the flow:
    /** 
     * LOAD AT SETUP 
     * 
     * for i = 0 to n-1
     *     choose challenge type
     *	   create corresponding challenge instance, add it to m_apCurrentChallenges
     *     remove the challenge type from the potential challenges
     *  
     * while game has not ended
     * 
     * ...player completes challenge
     *     send notificiation, display it, etc.
     *     get current challenge position j
     *     remove m_apCurrentChallenges[ j ];
     *     choose next challenge K (from remaining challenges)
     *     create it
     *     add it to m_apCurrentChallenges
     * 
     * ...player starts a new match
     *     call ResetAllLevelChallengeProgress to reset all level challenge instances  
     */
    public class Database
    {
        /// <summary>
        /// Number of challenge slots. The arrays below and SortCurrentChallenge use it, but
        /// ConvertChallengeProgToJson uses a literal and must change with it.
        /// </summary>
        public const int CHALLENGE_NUM_ACTIVE_AT_ONCE = 3;
        /// <summary>
        /// Maps a challenge id to its definition. GetPotentialChallenges walks it in enumeration
        /// order, and UpdateActiveChallenges takes the first candidate, so this order decides which
        /// challenge comes next.
        /// </summary>
        Dictionary<int, Data> m_pmapChallengeDictionary; // load from an xml   
        /// <summary>
        /// Maps a weekly challenge id to its description text. Entries are added with
        /// Dictionary.Add, so loading the same id twice throws ArgumentException.
        /// </summary>
        Dictionary<int, string> m_pmapWeeklyChallengeDictionary; // load from an xml   

        /// <summary>
        /// A finished challenge as kept in the session history. The constructor asserts a positive
        /// id, a positive value and a reward type strictly between RT_INVALID and NUM_REWARD_TYPES.
        /// </summary>
        public struct CompletedChallenge
        {
            public int m_iChallengeID;
            public int m_iRewardValue;
            public LevelChallengeData.RewardType m_eRewardType;
            
            public CompletedChallenge(int p_iID, int p_iVal, LevelChallengeData.RewardType p_eType)
            {
                D.assert(p_iID > 0);
                m_iChallengeID = p_iID;

                D.assert(p_iVal > 0);
                m_iRewardValue = p_iVal;

                D.assert(p_eType > LevelChallengeData.RewardType.RT_INVALID && p_eType < LevelChallengeData.RewardType.NUM_REWARD_TYPES);
                m_eRewardType = p_eType;
            }
        }

        int m_iChallengeIndex;
        /// <summary>
        /// Slot index is the value passed to completedChallenge and UpdateChallenges. A null entry
        /// is an empty slot that UpdateActiveChallenges fills.
        /// </summary>
        Progress[] m_apCurrentChallenges = new Progress[CHALLENGE_NUM_ACTIVE_AT_ONCE];
        /// <summary>
        /// Parallel to the slot array, with the same index. rewardType -1 means no reward has been
        /// rolled yet, which CheckForChallengesReward looks for, and SortCurrentChallenge swaps
        /// both arrays together to keep each pair matched.
        /// </summary>
        CachedReward[] m_cachedCurrentChallengesReward = new CachedReward[CHALLENGE_NUM_ACTIVE_AT_ONCE];
        /// <summary>
        /// An iUniqueID of 0 means no weekly challenge is set, which ConvertEventProgressToJson and
        /// CheckFinishedWeekly both test.
        /// </summary>
        WeeklyChallengeData m_weeklyChallenge = new WeeklyChallengeData();

        /// <summary>
        /// Ids finished since the last Reset or clear, which GetPotentialChallenges refuses to
        /// offer again. It stays null until Reset runs, and several methods read it without a null
        /// check.
        /// </summary>
        List<CompletedChallenge> m_lCompletedLevelChallengesThisSession; 
        /// <summary>
        /// Static, so it is shared by every instance and replaced by Reset on any of them.
        /// </summary>
        static List<CompletedChallenge> m_lLevelChallengesCompleted;        

        /// <summary>
        /// Pairs of ids that may not be active at the same time. The check in
        /// GetPotentialChallenges tests both directions, so the order within a pair does not
        /// matter.
        /// </summary>
        SameChallengeData[] m_sameChallengeData;

        string SAVE_RESOURCES_PATH = Application.persistentDataPath;
        /// <summary>
        /// Appended to SaveConstants.APP_DATAPATH in LoadData to give the local challenge save
        /// file.
        /// </summary>
        string SAVE_LOCAL_CHALLENGE = "/SaveData/bG9jYWxDaGFsbGVuZ2VEYXRh.bin";
        /// <summary>
        /// A Resources path without an extension, as Resources.Load expects. It holds the default
        /// challenge text copied into the save file when that file is missing or fails its hash
        /// check.
        /// </summary>
        string LOCAL_FILE = "SaveDataTextFiles/bG9jYWxDaGFsbGVuZ2VEYXRh";
    
        public Database()
        {
            m_iChallengeIndex = 0;
            m_pmapChallengeDictionary = null;
            m_pmapChallengeDictionary = new Dictionary<int, Data>();
            m_pmapWeeklyChallengeDictionary = null;
            m_pmapWeeklyChallengeDictionary = new Dictionary<int, string>();

            for (int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
                m_apCurrentChallenges[i] = null;

            for (int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
            {
                // Both fields start at -1 so that CheckForChallengesReward treats every slot as
                // still needing a reward roll.
                m_cachedCurrentChallengesReward[i] = new CachedReward();
                m_cachedCurrentChallengesReward[i].rewardType = -1;
                m_cachedCurrentChallengesReward[i].rewardValue = -1;
            }

            // If any of these combinations are together, it is not allowed to
            // show them at once.
            m_sameChallengeData = new SameChallengeData[7];
            m_sameChallengeData[0].id1 = 3;
            m_sameChallengeData[0].id2 = 4;
            m_sameChallengeData[1].id1 = 5;
            m_sameChallengeData[1].id2 = 6;
            m_sameChallengeData[2].id1 = 7;
            m_sameChallengeData[2].id2 = 8;

            m_sameChallengeData[3].id1 = 12;
            m_sameChallengeData[3].id2 = 13;
            m_sameChallengeData[4].id1 = 14;
            m_sameChallengeData[4].id2 = 15;

            m_sameChallengeData[5].id1 = 19;
            m_sameChallengeData[5].id2 = 20;

            m_sameChallengeData[6].id1 = 26;
            m_sameChallengeData[6].id2 = 27;
        }

        #region Singleton
        static Database s_instance = null;

        /// <summary>
        /// Calling this again keeps the existing instance, and Instance() returns null until it has
        /// run.
        /// </summary>
        public static void Create()
        {
            if (s_instance == null)
                s_instance = new Database();
        }

        public static void Destroy()
        {
            if (s_instance != null)
                s_instance = null;
        }

        public static Database Instance()
        {
            return s_instance;
        }
        #endregion
    
        /// <summary>
        /// Returns the live array, so any change a caller makes to it changes the active slots.
        /// </summary>
        public Progress[] GetCurrentProgress()
        {
            return m_apCurrentChallenges;
        }

        /// <summary>
        /// Must run before GetPotentialChallenges, UpdateChallenges, GetChallengeIDs or
        /// ClearCompletedLevelChallengesThisSession, which all use the session list.
        /// </summary>
        public void Reset()
        {
            m_lCompletedLevelChallengesThisSession = new List<CompletedChallenge>();
            m_lCompletedLevelChallengesThisSession.Clear();

            m_lLevelChallengesCompleted = new List<CompletedChallenge>();
            m_lLevelChallengesCompleted.Clear();
        }

        public delegate void UpdateChallengeDelegate(int p_int);
        /// <summary>
        /// Raised with the slot index, from UpdateLevelChallengeProgress and
        /// DebugCompleteAllChallenges. Raising it does not free the slot.
        /// </summary>
        public event UpdateChallengeDelegate completedChallenge;

        public WeeklyChallengeData GetWeeklyChallenge()
        {
            return m_weeklyChallenge;
        }
        
        /// <summary>
        /// for challenges with multiple targets, we need to check if they have
        /// all of them completed before we can decide if the challenge is
        /// complete.
        /// </summary>
        public bool CheckFinishedWeekly()
        {
            // Stops cleared data such as 0 of 0 from passing the current >= target test below.
            if (m_weeklyChallenge.iCurrentValue <= 0 && m_weeklyChallenge.iTargetValue <= 0)
            {
                return false;
            }
            // For example, 50 of 50 with an id set and the event not marked done returns true,
            // while 49 of 50 returns false.
            if (!UserSettingsManager.Instance.IsEventDone && m_weeklyChallenge.iUniqueID != 0 && m_weeklyChallenge.iCurrentValue >= m_weeklyChallenge.iTargetValue)
                return true;

            return false;
        }

        /// <summary>
        /// Zero and negative ids are invalid, and any positive id is valid.
        /// </summary>
        public bool IsWeeklyChallengeValid(int p_id)
        {
            return p_id > 0 ? true : false;
        }

        /// <summary>
        /// Only the id is cleared, and the other weekly fields keep their values in the saved data.
        /// </summary>
        public void ResetWeeklyChallenge()
        {
            m_weeklyChallenge.iUniqueID = 0;
            SaveActiveChallenges();
        }

        /// <summary>
        /// An incoming id of 0 clears only the current weekly id and ignores the rest of
        /// p_WeekData. Otherwise the whole record is replaced.
        /// </summary>
        public void SetWeeklyChallenge(WeeklyChallengeData p_WeekData, bool bForceOverride = false)
        {
            if (p_WeekData.iUniqueID == 0)
            {
                m_weeklyChallenge.iUniqueID = 0;
                return;
            }

            m_weeklyChallenge = p_WeekData;
            // The weekly id doubles as the target type, so weekly challenge ids must use the
            // TargetType enum values.
            m_weeklyChallenge.eType = (LevelChallengeData.TargetType)m_weeklyChallenge.iChallengeID;
            m_weeklyChallenge.eMode = LevelChallengeData.TargetMode.TM_STANDARD;
        }

        /// <summary>
        /// Load the dictionary used to get an event description
        /// </summary>
        public void LoadWeeklyDescriptions()
        {
            TextAsset t = (TextAsset)Resources.Load("Xml/Challenges/weekly_challenge_description");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(t.text);

            // Each levelChallenge element needs numeric id and desc attributes. Convert.ToInt32
            // throws on a non-numeric id.
            XmlNodeList levelChallengeNodes = xmlDoc.GetElementsByTagName("levelChallenge");

            for (int i = 0; i < levelChallengeNodes.Count; i++)
            {
                int challengeID = Convert.ToInt32(levelChallengeNodes.Item(i).Attributes["id"].Value);
                m_pmapWeeklyChallengeDictionary.Add(challengeID, levelChallengeNodes.Item(i).Attributes["desc"].Value);
            }
        }

        /// <summary>
        /// Load from an xml file
        /// </summary>
        public void LoadDataFromXml(string o = null)
        {
            ChallengeDataXml levelData = ChallengeDataXml.Load();
            // On failure the error is logged and the dictionary is left as it was.
            if (levelData == null)
            {
                Debug.LogError("Cannot load Challenge Data");
                return;
            }
            
            foreach (ChallengeDataXml.LevelChallenge levelChallenge in levelData.challenges)
            {
                LevelChallengeData levelChallengeData = new LevelChallengeData(levelChallenge.id, levelChallenge.name, levelChallenge.desc);
                foreach (ChallengeDataXml.Reward reward in levelChallenge.rewards)
                {
                    levelChallengeData.AddReward(reward.type, reward.value, reward.weight);
                }
                foreach (ChallengeDataXml.Target target in levelChallenge.targets)
                {
                    levelChallengeData.AddTarget(target.id, target.type, target.value, target.mode);
                }
                // Unlike LoadData, this does not clear the dictionary first, so loading ids that
                // are already present throws from Add.
                m_pmapChallengeDictionary.Add(levelChallengeData.m_iID, levelChallengeData);
            }
            levelData = null;
        }

        /// <summary>
        /// Load the level challenge data from a Json file
        /// </summary>
        public void LoadData(string o = null)
        {
            string json;

            string local_path = SaveConstants.APP_DATAPATH + SAVE_LOCAL_CHALLENGE;
            bool fileExists = System.IO.File.Exists(local_path);
            // check for corruption
            bool isHashValid = SaveUtils.ValidateHash("HashKeyLocalChallenge", local_path);
            bool corrupt = !fileExists || !isHashValid;

            // Writes the default text through SaveUtils, then calls itself again to read that
            // file. This needs SaveData to write to local_path with a hash that ValidateHash
            // accepts, so the second pass takes the read branch.
            if (corrupt)
            {
                // get the default file from the Resources folder
                // and save it to this file
                TextAsset challengeTextAsset = Resources.Load<TextAsset>(LOCAL_FILE);

                // create a new file
                SaveUtils.SaveData(SaveConstants.SaveDataTypes.LocalChallenge, challengeTextAsset.text);
                // Records the version string for the file that was just rebuilt from the default.
                SaveMngr.Instance.SetLocalChallengeVersion("1.0");
                LoadData();
                return;
            }
            
            
            // read the challenges from the json file
            json = System.IO.File.ReadAllText(local_path);

            JsonData jsonData = JsonMapper.ToObject(json);
            // The root must be an object holding a "local_challenge" array.
            JsonData challenges = jsonData["local_challenge"];

            // The dictionary is cleared first, so reloading replaces every definition.
            m_pmapChallengeDictionary.Clear();
            for (int i = 0; i < challenges.Count; i++)
            {
                // Each element is serialised back to text and parsed again, giving a standalone
                // JsonData.
                JsonData challenge = JsonMapper.ToObject(challenges[i].ToJson());

                // parse out stringified data
                string id = challenge["challenge_id"].ToString();
                string type = challenge["challenge_type"].ToString();
                string name = challenge["name"].ToString();
                string description = challenge["description"].ToString();
                string target_id = challenge["target_id"].ToString();
                string target = challenge["target"].ToString();
                string mode = challenge["mode"].ToString();
                string trigger = challenge["trigger_included"].ToString();

                LevelChallengeData challengeData = new LevelChallengeData(int.Parse(id), name, description);
                // A JSON challenge has exactly one target, while an XML challenge can add several.
                challengeData.AddTarget(int.Parse(target_id), type, int.Parse(target), mode);

                // get each reward
                JsonData rewards = challenge["reward"];
                for (int j = 0; j < rewards.Count; j++)
                {
                    JsonData reward = JsonMapper.ToObject(rewards[j].ToJson());
                    string weight = QuickTool.GetJson(reward.ToJson(), "weight");
                    string coins = QuickTool.GetJson(reward.ToJson(), "coins");
                    string bucks = QuickTool.GetJson(reward.ToJson(), "bucks");

                    int value = 0;
                    string currency_type = string.Empty;
                    // Each reward entry gives one currency. For example, coins "100" with bucks
                    // "5" gives 100 coins, and coins "0" with bucks "5" gives 5 bucks, in which
                    // case bucks must parse as an integer.
                    if (!string.IsNullOrEmpty(coins) && coins != "0")
                    {
                        currency_type = "coins";
                        value = int.Parse(coins);
                    }
                    else
                    {
                        currency_type = "bucks";
                        value = int.Parse(bucks);
                    }

                    // add the reward to the challenge data
                    challengeData.AddReward(currency_type, value, float.Parse(weight, System.Globalization.CultureInfo.InvariantCulture));
                }
                // A duplicate challenge_id throws from Add.
                m_pmapChallengeDictionary.Add(challengeData.m_iID, challengeData);
            }
        }

        /// <summary>
        /// Casts every slot to LevelChallengeProgress, so all three slots must be filled. Each slot
        /// is set to its first target value and reported through completedChallenge before a single
        /// save at the end.
        /// </summary>
        public void DebugCompleteAllChallenges()
        {
            // fake completing all challenges
            for (int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
            {
                LevelChallengeProgress cp = (LevelChallengeProgress)m_apCurrentChallenges[i];
                List<LevelChallengeProgress.TargetProgress> targetProgress = cp.GetProgress();
                cp.SetProgress( cp.GetID(), targetProgress[0].m_pTarget.m_iValue, null, true );

                if (completedChallenge != null)
                {
                    completedChallenge(i);
                }
            }

            SaveActiveChallenges();
        }

        public void DebugShowCompletedChallenges()
        {
            for (int i = 0; i < m_lLevelChallengesCompleted.Count; i++)
            {
            }
        }

        /// <summary>
        /// Returns a description from the initiliazed description dictionary
        /// </summary>
        public string GetChallengeDescription( int p_iID )
        {
            // An unknown id returns the string "0" rather than null.
            return (m_pmapWeeklyChallengeDictionary.ContainsKey(p_iID) ? m_pmapWeeklyChallengeDictionary[p_iID] : "0");
        }

        /// <summary>
        /// Reads the first target of the slot and the cached reward for that slot. Reward fields
        /// are -1 while no reward has been rolled. An out-of-range index or empty slot gives zeros,
        /// "Error." and false.
        /// </summary>
        public bool GetCurrentChallengeData( int index, out int p_id, out string p_strDescription, out int p_curValue, out int p_targetValue, out int p_type, out int p_rewardVal)
        {
            if (index >= 0 && index < CHALLENGE_NUM_ACTIVE_AT_ONCE && m_apCurrentChallenges[index] != null)
            {
                LevelChallengeProgress cp = (LevelChallengeProgress)m_apCurrentChallenges[index];
                List<LevelChallengeProgress.TargetProgress> targetProgress = cp.GetProgress();

                // The definition comes from the singleton's dictionary, not from this instance.
                LevelChallengeData lcProg = (LevelChallengeData)Instance().FindData( cp.GetID() );
                p_id = cp.GetID();
                p_strDescription = lcProg.m_strDescription;
                p_curValue = targetProgress[0].m_iCurValue;
                p_targetValue = targetProgress[0].m_pTarget.m_iValue;
                p_rewardVal = m_cachedCurrentChallengesReward[index].rewardValue;
                p_type = m_cachedCurrentChallengesReward[index].rewardType;
                return true;
            }
            else
            {
                p_id = 0;
                p_strDescription = "Error.";
                p_curValue = 0;
                p_targetValue = 0;
                p_type = 0;
                p_rewardVal = 0;
                return false;
            }
        }

        /// <summary>
        /// Only slots still marked with a negative reward type get a new roll, so rewards restored
        /// by LoadActiveChallenges are kept.
        /// </summary>
        public void CheckForChallengesReward()
        {
            for (int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
            {
                if (m_cachedCurrentChallengesReward[i].rewardType < 0)
                {
                    CacheCurrentChallengeReward(i);
                }
            }
        }

        /// <summary>
        /// get reward of challenge and set it in the CachedReward data structure
        /// </summary>
        public void CacheCurrentChallengeReward(int p_index)
        {
            // An empty slot leaves its cached reward unchanged.
            if (m_apCurrentChallenges[p_index] != null)
            {
                LevelChallengeData.Reward reward = PickRandomReward(m_apCurrentChallenges[p_index].GetID());
                // The currency enum is stored as an int so it fits the cache and the saved data.
                int rewardType = (int)reward.m_eCurrencyType;
                int rewardValue = reward.m_iValueGiven;
                m_cachedCurrentChallengesReward[p_index].rewardValue = rewardValue;
                m_cachedCurrentChallengesReward[p_index].rewardType = rewardType;
            }
        }

        /// <summary>
        /// Returns null only when the dictionary is null. An id that is not loaded throws
        /// KeyNotFoundException from the indexer.
        /// </summary>
        public Data FindData( int p_iChallengeID )
        {
            if (m_pmapChallengeDictionary == null) return null;

            return m_pmapChallengeDictionary[p_iChallengeID];
        }

        public static void NewChallengePopupShowCallback(int p_iChallengeNum)
        {
            LevelChallengeData levelChallengeData = (LevelChallengeData)Database.Instance().FindData(p_iChallengeNum);

            D.assert(levelChallengeData != null);

            string titleText = levelChallengeData.m_strName;
            string descriptionText = levelChallengeData.m_strDescription;
        }

        public void ChallengeCompletePopupShowCallback(int p_iChallengeNum)
        {
            LevelChallengeData levelChallengeData = (LevelChallengeData)Database.Instance().FindData(p_iChallengeNum);

            D.assert(levelChallengeData != null);

            string titleText = levelChallengeData.m_strName;
            string descriptionText = levelChallengeData.m_strDescription;
        }

        /// <summary>
        /// Order matters here. SaveMngr first fills the slots, rewards and weekly data by ref.
        /// SetWeeklyChallenge then rederives eType and eMode or clears a zero id.
        /// UpdateActiveChallenges fills slots that are still null, and only then can
        /// CheckForChallengesReward roll rewards for them.
        /// </summary>
        public void LoadActiveChallenges()
        {
            D.assert(m_pmapChallengeDictionary != null);

            SaveMngr.Instance.LoadActiveChallenges(ref m_apCurrentChallenges, ref m_cachedCurrentChallengesReward, ref m_weeklyChallenge);
            SetWeeklyChallenge(m_weeklyChallenge, false);

            UpdateActiveChallenges();
            CheckForChallengesReward();
        }

        public void SaveActiveChallenges()
        {
            D.assert(m_pmapChallengeDictionary != null);

            SaveMngr.Instance.SaveActiveChallenges(m_apCurrentChallenges, m_cachedCurrentChallengesReward, m_weeklyChallenge);
        }


        #region LevelChallenges
      
        /// <summary>
        /// Builds the ids that may fill a slot: not already active, not paired with an active id in
        /// m_sameChallengeData, and not completed this session. For example, with 3, 10 and 20
        /// active, id 4 and id 19 are excluded by their pairs, and 10 is excluded as a duplicate.
        /// </summary>
        List<int> GetPotentialChallenges()
        {
            List<int> plPotentialChallenges = new List<int>();
            bool bIsProhibited = false;

            // Parse the challenge dictionary
            foreach (KeyValuePair<int, Data> iter in m_pmapChallengeDictionary)
            {
                bIsProhibited = false;

                int iKey = iter.Key;

                // The number of active challenges is always 3.
                // Check this challenge (by checking its id only) against all active challenges.
                // Break out of the for loop if problem exists (meaning we cannot choose this challenge type).
                for (int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
                {
                    // An empty slot imposes no restriction.
                    if (m_apCurrentChallenges[i] != null)
                    {
                        int iKeyActive = m_apCurrentChallenges[i].GetID();
                        if (iKey == iKeyActive)
                        {
                            bIsProhibited = true;
                            break;
                        }

                        // Check to make sure we don't have an invalid combination of challenge types active
                        for (int j = 0; j < m_sameChallengeData.Length; j++)
                        {
                            if (iKey == m_sameChallengeData[j].id1 && iKeyActive == m_sameChallengeData[j].id2)
                            {
                                bIsProhibited = true;
                                break;
                            }
                            if (iKey == m_sameChallengeData[j].id2 && iKeyActive == m_sameChallengeData[j].id1)
                            {
                                bIsProhibited = true;
                                break;
                            }
                        }
                        // Leaves the slot loop once this id is ruled out, since checking the other
                        // slots cannot allow it again.
                        if (bIsProhibited)
                            break;
                    }
                }

                // Check to make sure we don't repeat a challenge that was already completed this session
                if (!bIsProhibited)
                {
                    for (int i = 0; i < m_lCompletedLevelChallengesThisSession.Count; i++)
                    {
                        if (m_lCompletedLevelChallengesThisSession[i].m_iChallengeID == iKey)
                        {
                            bIsProhibited = true;
                            break;
                        }
                    }
                }

                if (!bIsProhibited)
                {
                    plPotentialChallenges.Add(iKey);
                }
            }

            return plPotentialChallenges;
        }

        /// <summary>
        /// Fills each null slot, in index order, with the first remaining candidate and removes
        /// that candidate so it is not used twice.
        /// </summary>
        void UpdateActiveChallenges()
        {
            List<int> plPotentialChallenges = GetPotentialChallenges();

            for (int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
            {
                if (m_apCurrentChallenges[i] == null)
                {
                    // When every candidate is used up, the session history is cleared so completed
                    // challenges can come back, and the list is rebuilt.
                    if (plPotentialChallenges.Count <= 0)
                    {
                        ClearCompletedLevelChallengesThisSession();
                        plPotentialChallenges = GetPotentialChallenges();
                    }

                    int iID = plPotentialChallenges[0];
                    plPotentialChallenges.RemoveAt(0);

                    Data pData = m_pmapChallengeDictionary[iID];
                    if (pData != null)
                    {
                        Data.ChallengeType type = pData.Type();

                        // Only CT_LEVEL definitions fill a slot. Any other valid type is asserted
                        // and leaves the slot null.
                        if (type == Data.ChallengeType.CT_LEVEL)
                        {
                            m_apCurrentChallenges[i] = new LevelChallengeProgress(pData);
                            D.assert(m_apCurrentChallenges[i] != null);
                        }

                        else
                        {
                            D.assert(type > Data.ChallengeType.CT_INVALID && type < Data.ChallengeType.NUM_CHALLENGE_TYPES);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the new current value, then passes the data back through SetWeeklyChallenge,
        /// which rederives the type and mode or clears a zero id, and saves.
        /// </summary>
        public void SetEventChallengeProgress(int p_iValue)
        {
            WeeklyChallengeData data = Instance().GetWeeklyChallenge();
            data.iCurrentValue = p_iValue;
            Instance().SetWeeklyChallenge(data,false);
            Instance().SaveActiveChallenges();
        }

		public void DebugShowCurrentChallenge()
		{
			int outID = 0;
			int outTarVal = 0;
			int outCurVal = 0;
			int outTypei = 0;
			string outDes = string.Empty;
			int outRewVal = 0;

			for( int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
			{
				GetCurrentChallengeData( i, out outID, out outDes, out outCurVal, out outTarVal, out outTypei, out outRewVal );
			}
		}      

        public void DebugCheckWeekChallengeData()
        {
            if (m_weeklyChallenge.iUniqueID <= 0)
            {

            }
        }

        //called with the index to the completed challenge
        public void UpdateChallenges(int index)
        {
            m_lCompletedLevelChallengesThisSession.Add(new CompletedChallenge(m_apCurrentChallenges[index].GetID(), 1, LevelChallengeData.RewardType.RT_COIN));
            m_apCurrentChallenges[index] = null;
            UpdateActiveChallenges();
            CacheCurrentChallengeReward(index);
            SaveActiveChallenges();
        }

        // Not used in regular play; useful for testing.
        public void SetActiveChallenges(int p_iID, int p_iValue, int p_iIndex)
        {
            Data pData = m_pmapChallengeDictionary[p_iID];
            if (pData != null)
            {
                Data.ChallengeType type = pData.Type();

                if (type == Data.ChallengeType.CT_LEVEL)
                {
                    m_apCurrentChallenges[p_iIndex] = null;
                    m_apCurrentChallenges[p_iIndex] = new LevelChallengeProgress(pData);

                    LevelChallengeProgress cp1 = (LevelChallengeProgress)m_apCurrentChallenges[p_iIndex];
                    cp1.SetProgress(p_iID, p_iValue , null, true);
                }
            }
        }       

        /// <summary>
        /// A null list is ignored. Otherwise the list is cleared and refilled with the ids of the
        /// filled slots, in slot order.
        /// </summary>
        public void GetIncompleteChallengeIDs(ref List<int> p_plIncomplete_Out)
        {
            if (p_plIncomplete_Out != null)
            {
                p_plIncomplete_Out.Clear();
                for (int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
                {
                    if (m_apCurrentChallenges[i] != null)
                    {
                        p_plIncomplete_Out.Add(m_apCurrentChallenges[i].GetID());
                    }
                }
            }
        }

        public void GetChallengeIDs(ref List<CompletedChallenge> p_plCompleted_Out, ref List<int> p_plIncomplete_Out)
        {
            if (p_plCompleted_Out != null)
            {
                p_plCompleted_Out.Clear();
                for (int i = 0; i < m_lCompletedLevelChallengesThisSession.Count; i++)
                {
                    CompletedChallenge c = m_lCompletedLevelChallengesThisSession[i];
                    // Each copy goes through the constructor again, so its assertions run on every
                    // entry.
                    CompletedChallenge c_new = new CompletedChallenge(c.m_iChallengeID, c.m_iRewardValue, c.m_eRewardType);
                    p_plCompleted_Out.Add(c_new);
                }
            }
            if (p_plIncomplete_Out != null)
            {
                p_plIncomplete_Out.Clear();
                for (int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
                {
                    if (m_apCurrentChallenges[i] != null)
                    {
                        p_plIncomplete_Out.Add(m_apCurrentChallenges[i].GetID());
                    }
                }
            }
        }
        /// <summary>
        /// After this, challenges completed earlier may be offered again by GetPotentialChallenges.
        /// </summary>
        public void ClearCompletedLevelChallengesThisSession()
        {
            m_lCompletedLevelChallengesThisSession.Clear();
        }

        /// <summary>
        /// An invalid mode returns false without changing anything, including the weekly challenge.
        /// The weekly challenge is updated first, with the value before any clamping, and its
        /// completion neither raises completedChallenge nor affects the return value. The result is
        /// true when at least one level slot reports completion.
        /// </summary>
        public bool UpdateLevelChallengeProgress(int p_iVal, LevelChallengeData.TargetType p_eType, LevelChallengeData.TargetMode p_eMode, bool p_bOverrideExistingValue = true)
        {
            if ((p_eMode > LevelChallengeData.TargetMode.TM_INVALID && p_eMode < LevelChallengeData.TargetMode.NUM_TARGET_MODES))
            {
                bool bCompletedChallenge = false;

                // Event Challenges
                LevelChallengeProgress.Update(m_weeklyChallenge, p_iVal, m_weeklyChallenge.iTargetValue, p_eType, p_eMode, out m_weeklyChallenge, p_bOverrideExistingValue);

                for (int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
                {
                    if (m_apCurrentChallenges[i] != null && m_apCurrentChallenges[i].GetChallengeType() == Data.ChallengeType.CT_LEVEL)
                    {
                        LevelChallengeProgress cp = (LevelChallengeProgress)m_apCurrentChallenges[i];

                        bool bLevelCompletedAnyChallenge = false;

                        // This function is being called to update a level challenge based on its type and mode.
                        // First check to make sure that this challenge progress is the correct type.
                        // If it is, check whether this progress is the right mode.

                        // If p_iVal < 0, that means it was updated by another challenge progress and its value is already set.
                        // This challenge should be set as well and not updated based on its target value.
                        // Otherwise, it's a regular (non-shared) challenge and will update normally.
                        if (p_eType == LevelChallengeData.TargetType.TT_DISTANCE)
                        {
                            // The clamped value is kept for every later slot in the loop, not only
                            // this one.
                            if (p_iVal < 0)
                                p_iVal = 0;

                            bLevelCompletedAnyChallenge = cp.Update(p_iVal, p_eType, p_eMode, p_bOverrideExistingValue);
                        }
                        else if (p_eType == LevelChallengeData.TargetType.TT_COIN)
                        {
                            if (p_iVal < 0)
                                p_iVal = 0;

                            bLevelCompletedAnyChallenge = cp.Update(p_iVal, p_eType, p_eMode, p_bOverrideExistingValue);
                        }
                        else
                        {
                            D.assert(p_eType > LevelChallengeData.TargetType.TT_INVALID && p_eType < LevelChallengeData.TargetType.NUM_TARGET_TYPES);

                            bLevelCompletedAnyChallenge = cp.Update(p_iVal, p_eType, p_eMode, p_bOverrideExistingValue);
                        }

                        if (bLevelCompletedAnyChallenge)
                        {
                            bCompletedChallenge = true;

                            if (completedChallenge != null)
                            {
                                completedChallenge(i);
                            }
                        }
                    }
                }

                return bCompletedChallenge;
            }

            return false;
        }

        /// <summary>
        /// Sets each level slot to 0 using that slot's own first target type and mode, so every
        /// slot is addressed. The weekly challenge is not touched, and nothing is saved.
        /// </summary>
        public void ResetAllLevelChallengeProgress()
        {
            for (int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
            {
                if (m_apCurrentChallenges[i] != null && m_apCurrentChallenges[i].GetChallengeType() == Data.ChallengeType.CT_LEVEL)
                {
                    LevelChallengeProgress cp = (LevelChallengeProgress)m_apCurrentChallenges[i];
                    LevelChallengeProgress.TargetProgress tp = cp.GetProgress()[0];
                    cp.Update(0, tp.m_pTarget.m_eType, tp.m_pTarget.m_eMode);
                }
            }
        }

        /// <summary>
        /// Slots that already reached their target keep their value, and the other slots are passed
        /// 0 with the caller's type and mode. The weekly challenge is reset the same way only when
        /// CheckFinishedWeekly is false. For example, 30 of 50 drops to 0, while a finished 50 of
        /// 50 stays as it is.
        /// </summary>
        public void ResetLevelChallengeProgress(LevelChallengeData.TargetType p_eType, LevelChallengeData.TargetMode p_eMode)
        {
            if ((p_eMode > LevelChallengeData.TargetMode.TM_INVALID && p_eMode < LevelChallengeData.TargetMode.NUM_TARGET_MODES))
            {
                for (int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
                {
                    if (m_apCurrentChallenges[i] != null && m_apCurrentChallenges[i].GetChallengeType() == Data.ChallengeType.CT_LEVEL)
                    {
                        LevelChallengeProgress cp = (LevelChallengeProgress)m_apCurrentChallenges[i];
                        LevelChallengeProgress.TargetProgress tp = cp.GetProgress()[0];

                        if (tp.m_iCurValue < tp.m_pTarget.m_iValue)
                        {
                            cp.Update(0, p_eType, p_eMode);
                        }
                    }
                }
                // We should not check for finished weekly if true since we shouldn't check reset weekly challenges
                if (CheckFinishedWeekly())
                    return;
                else
                    LevelChallengeProgress.Update(m_weeklyChallenge, 0, m_weeklyChallenge.iTargetValue, p_eType, p_eMode, out m_weeklyChallenge);
            }
        }

        /// <summary>
        /// Returns the first level slot with this id, or null when none is active.
        /// </summary>
        public LevelChallengeProgress GetLevelChallengeProgress(int p_iChallengeID)
        {
            for (int i = 0; i < CHALLENGE_NUM_ACTIVE_AT_ONCE; i++)
            {
                if (m_apCurrentChallenges[i] != null && m_apCurrentChallenges[i].GetChallengeType() == Data.ChallengeType.CT_LEVEL && m_apCurrentChallenges[i].GetID() == p_iChallengeID)
                {
                    LevelChallengeProgress cp = (LevelChallengeProgress)m_apCurrentChallenges[i];
                    return cp;
                }
            }

            return null;
        }

        /// <summary>
        /// Gives each reward floor(weight*100) points, records where its range starts, and then
        /// picks the highest start that the roll reaches. For example, weights 0.2, 0.5, 0.1 and
        /// 0.2 give starts 0, 20, 70 and 80, so a roll of 75 picks index 2 and a roll of 80 picks
        /// index 3.
        /// </summary>
        public LevelChallengeData.Reward PickRandomReward(int p_iChallengeID)
        {
            LevelChallengeData.Reward pReward = null;

            Data pData = FindData(p_iChallengeID);

            if (pData == null)
            {
                D.assert(pData != null);
                return null;
            }

            LevelChallengeData pLevelChallengeData = (LevelChallengeData)pData;

            if (pLevelChallengeData == null)
            {
                D.assert(pLevelChallengeData != null);
                return null;
            }

            /*
             * loop the reward vector and
             * assign 100 points between the elements based on chance	
             * for example:
             * elem[ 0 ].weight = 0.20
             * elem[ 1 ].weight = 0.50
             * elem[ 2 ].weight = 0.10
             * elem[ 3 ].weight = 0.20
             * so there will be the following ranges:
             *  1 -  19   for elem[ 0 ]
             * 20 -  69   for elem[ 1 ]
             * 70 -  79   for elem[ 2 ]
             * 80 - 100   for elem[ 3 ]
             * then choose a random point between 1 and 100
             * cycle backward through each range start and take the first one the point reaches
             */

            // Determine the random number between 1 and 100 to determine reward
            int iRand = UnityEngine.Random.Range(1, 100 + 1);

            int iNumRewards = pLevelChallengeData.m_tRewardData.m_plRewards.Count;
            D.assert((iNumRewards > 0));

            int[] rangeStartNum = new int[iNumRewards];

            int total = 0;
            for (int i = 0; i < iNumRewards; i++)
            {
                float fChance = pLevelChallengeData.m_tRewardData.m_plRewards[i].m_fChanceToEarnIt;
                // A weight below 0.01 gives 0 points, so its start equals the next reward's start
                // and the next reward always wins. When weights sum below 1, the last reward also
                // takes the rolls above the total.
                int iPoints = Mathf.FloorToInt(fChance * 100.0f);

                // Track when the chance of earning the current reward starts
                rangeStartNum[i] = total;

                // Track the total number that will end this reward chance
                total += iPoints;
            }

            // Go backward so the highest range start reached by the random point wins.
            int iStart = 0;
            for (int i = iNumRewards - 1; i >= 0; i--)
            {
                // The first start is 0 and every roll is at least 1, so the loop finds a match.
                if (iRand >= rangeStartNum[i])
                {
                    iStart = i;
                    break;
                }
            }

            pReward = pLevelChallengeData.m_tRewardData.m_plRewards[iStart];

            rangeStartNum = null;

            return pReward;
        }
        #endregion

        #region Utility

        /// <summary>
        /// Exchange sort by ascending id. Every slot must be filled, because GetID is called on
        /// each of them.
        /// </summary>
        void SortCurrentChallenge()
        {
            for(int i=0;i<CHALLENGE_NUM_ACTIVE_AT_ONCE;i++)
            {
                for(int j=i+1; j<CHALLENGE_NUM_ACTIVE_AT_ONCE; j++)
                {
                    if(m_apCurrentChallenges[i].GetID() > m_apCurrentChallenges[j].GetID())
                    {                        
                        Progress p = m_apCurrentChallenges[i];
                        m_apCurrentChallenges[i] = m_apCurrentChallenges[j];
                        m_apCurrentChallenges[j] = p;

                        CachedReward r = m_cachedCurrentChallengesReward[i];
                        m_cachedCurrentChallengesReward[i] = m_cachedCurrentChallengesReward[j];
                        m_cachedCurrentChallengesReward[j] = r;
                    }
                }
            }
        }

        public string ConvertEventProgressToJson()
        {
            string json = string.Empty;

            if (m_weeklyChallenge.iUniqueID != 0)
            {
                // For example, id 7 with value 12 produces
                // event={"challenge_id":"7","progress_value":"12"}.
                json += "event={\"challenge_id\":\"" + m_weeklyChallenge.iUniqueID + "\",\"progress_value\":\"" + m_weeklyChallenge.iCurrentValue + "\"}";
            }

            return json;
        }
        

        /// <summary>
        /// Sorts the live slots, and their rewards, into ascending id order, then walks the
        /// dictionary keys once. A key is marked ACTIVE when it equals the next sorted slot, so
        /// active ids are recognised only when the keys come in the same ascending order. For
        /// example, keys 1 to 5 with 2, 4 and 5 active give ACTIVE entries for 2, 4 and 5 and
        /// INACTIVE entries for 1 and 3.
        /// </summary>
        public string ConvertChallengeProgToJson()
        {
            string json = string.Empty;

            if (m_apCurrentChallenges.Length < 0)
            {
                json = "[]";
                return json;
            }
            
            json = "items=[";

            SortCurrentChallenge();

            List<int> pid = Enumerable.ToList(m_pmapChallengeDictionary.Keys);
            
            int j = 0;

            for (int i = 0 ; i < pid.Count ; i++)
            {
                if (pid[i] == m_apCurrentChallenges[j].GetID())
                {
                    LevelChallengeProgress cp = (LevelChallengeProgress)m_apCurrentChallenges[j];
                    
                    List<LevelChallengeProgress.TargetProgress> targetProgress = cp.GetProgress();
                    json += "{\"challenge_number\":\"" + pid[i] + "\",\"status\":\"ACTIVE\",\"value\":\"" + targetProgress[0].m_iCurValue + "\"}";

                    if (j == 2) { /*End of list with only 3 indices*/ }
                    else
                        j++;
                }
                else
                {
                    json += "{\"challenge_number\":\"" + pid[i] + "\",\"status\":\"INACTIVE\",\"value\":\"0\"}";
                }

                // Puts a comma between entries and none after the last.
                if (i != pid.Count - 1)
                    json += ",";
            }

            json += "]";

            return json;
        }
        #endregion
    }
}
