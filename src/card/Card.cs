/*
 * Defines card data: a CardInfo holds a number, a rarity type ID, an art path, name and
 * description string IDs, a format string and a dictionary of boosts keyed by effect type and
 * level. The constructor copies each supplied boost through AddBoostInfo, which drops zero-valued
 * boosts, and GetBoostValue later scans that dictionary for a matching effect and level. A card
 * stores only its rarity ID, and GetRarityInfo resolves it through Database.Instance() to a
 * RarityInfo, which carries a roll range capped at 1000 and a coin value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace card {
    public class CardInfo {
        private int m_uiNumber;
        
        /// <summary>
        /// Keyed by the effect type ID followed by the level as text, built in AddBoostInfo.
        /// </summary>
        private Dictionary<string, CardBoostInfo> m_pmapBoosts; //Boosts dependent owner's progression

        private int m_uiRarityTypeID;
        
        private string m_strArt;      //Reference to card sprite file
        
        private string m_strName;
        
        private string m_strDesc;

        public string m_statFormat;

        /// <summary>
        /// Private, so every CardInfo outside this class comes from the full constructor.
        /// </summary>
        private CardInfo() {
            m_uiNumber = 0;
            m_pmapBoosts = new Dictionary<string, CardBoostInfo>();

            m_strArt = string.Empty;
            m_strName = string.Empty;
            m_strDesc = string.Empty;
        }

        /// <summary>
        /// Each boost is rebuilt as a new CardBoostInfo from its getters, so the card holds its own
        /// instances rather than the caller's list entries; a null or empty list leaves the card
        /// with no boosts.
        /// </summary>
        public CardInfo(int p_uiNum, List<CardBoostInfo> p_plBoosts, int p_uiRarityTypeID,
                                 string p_strArtFilePath, string p_strNameStringID, string p_strDescStringID, string p_strFmt) {
            m_uiNumber = 0;
            m_pmapBoosts = new Dictionary<string, CardBoostInfo>();
            D.assert(m_pmapBoosts != null, "card::CardInfo::CardInfo -- Could not allocate Boosts dictionary");

            SetNumber(p_uiNum);
            D.assert(p_plBoosts != null && p_plBoosts.Count > 0, "card::CardInfo::CardInfo -- Cannot add new Card Info without at least one Boost");

            if (p_plBoosts != null) {
                for (int cardBoosts = 0; cardBoosts < p_plBoosts.Count; cardBoosts++) {
                    CardBoostInfo cbi = p_plBoosts[cardBoosts];
                    AddBoostInfo(new CardBoostInfo(cbi.GetEffectTypeID(), cbi.GetEffectValue(), cbi.GetLevel(), cbi.GetName()));
                }
            }

            SetRarityTypeID(p_uiRarityTypeID);

            SetArt(p_strArtFilePath);
            D.assert(m_strArt != null, "card::CardInfo::CardInfo -- Could not allocate file path string");

            SetName(p_strNameStringID);
            D.assert(m_strName != null, "card::CardInfo::CardInfo -- Could not allocate name string");

            SetDesc(p_strDescStringID);
            D.assert(m_strDesc != null, "card::CardInfo::CardInfo -- Could not allocate desc string");

            m_statFormat = p_strFmt;
        }
      
        ~CardInfo() {
        }

        public int GetNumber() {
            return m_uiNumber;
        }

        public void SetNumber(int p_Val) {
            m_uiNumber = p_Val;
        }

        /// <summary>
        /// Walks every entry instead of building the key, and returns the first boost whose effect
        /// type and level both match; returns 0 when nothing matches, which also covers zero-valued
        /// boosts that AddBoostInfo never stored.
        /// </summary>
        public float GetBoostValue(int p_uiEffectTypeID, int p_uiLevel) {
            float value = 0;
            CardBoostInfo cbi= null;

            if(m_pmapBoosts != null && m_pmapBoosts.Count >0)
                foreach (KeyValuePair<string, CardBoostInfo> pair in m_pmapBoosts ) {
                    cbi = pair.Value;
                    if(cbi.GetEffectTypeID() == p_uiEffectTypeID && cbi.GetLevel() == p_uiLevel) {
                        cbi = pair.Value;
                        value = cbi.GetEffectValue();
                        break;
                    }
                }
            return value;
        }

        /// <summary>
        /// Returns the live dictionary, so changes a caller makes to it change this card's boosts.
        /// </summary>
        public Dictionary<string, CardBoostInfo> GetBoostInfo() {
            return m_pmapBoosts;
        }

        public void AddBoostInfo(CardBoostInfo p_pCardBoostInfo) {
            D.assert(m_pmapBoosts != null, "card::CardInfo::Boost -- Card Boost Info dictionary being used before being created");

            if (m_pmapBoosts != null) {
                D.assert(p_pCardBoostInfo != null, "card::CardInfo::Boost -- New Card Boost Info cannot be NULL");

                if (p_pCardBoostInfo != null) {
                    int effectID = p_pCardBoostInfo.GetEffectTypeID();
                    int level = p_pCardBoostInfo.GetLevel();
                   // Concatenates the two numbers with no separator, e.g. effect 3 at level 2
                   // gives "32".
                   string key = effectID.ToString() + level.ToString();
                  
                    // Zero-valued boosts are skipped; any other boost whose key is already present
                    // makes Dictionary.Add throw an ArgumentException.
                    if(p_pCardBoostInfo.GetEffectValue() != 0) {
                        m_pmapBoosts.Add(key, p_pCardBoostInfo);
                    }
                }
            }
        }
            
        public int GetRarityTypeID() {
            return m_uiRarityTypeID;
        }

        public void SetRarityTypeID(int p_Val) {
            m_uiRarityTypeID = p_Val;
        }

        /// <summary>
        /// Looked up on each call, so the result follows whatever the database currently holds for
        /// this rarity ID.
        /// </summary>
        public RarityInfo GetRarityInfo() {
            RarityInfo ri = Database.Instance().GetRarityInfo(m_uiRarityTypeID);
            D.assert(ri != null, "card::CardInfo::Rarity -- Could not find Rarity Info for this Card Info");

            return ri;
        }

        public string GetArt() {
            return m_strArt;
        }

        /// <summary>
        /// A null path leaves the stored value unchanged; SetName and SetDesc treat null the same
        /// way.
        /// </summary>
        public void SetArt(string p_strArtFilePath) {
            if (p_strArtFilePath != null) {
                m_strArt = p_strArtFilePath;
            }
        }

        public string GetName() {
            return m_strName;
        }

        public void SetName(string p_strNameStringID) {
            if (p_strNameStringID != null) {
                m_strName = p_strNameStringID;
            }
        }

        public string GetDesc() {
            return m_strDesc;
        }

        public void SetDesc(string p_strDescStringID) {
            D.assert(p_strDescStringID != null, "card::CardInfo::SetDesc -- Given empty desc string");
            if (p_strDescStringID != null) {
                m_strDesc = p_strDescStringID;
            }
        }
    }
        
    public class RarityInfo {
        private int m_uiTypeID;
                              
        /// <summary>
        /// Lower and upper bound of the roll range for this rarity; both setters cap the value at
        /// 1000.
        /// </summary>
        private int m_uiMinRoll;
                               
        private int m_uiMaxRoll;
        
        private int m_uiCoinValue;
        
        private string m_strName;

        public RarityInfo(int p_uiTypeID, int p_uiMin, int p_uiMax, int p_uiCoinValue, string p_strName) {
            SetTypeID(p_uiTypeID);
            SetMinDistribution(p_uiMin);
            SetMaxDistribution(p_uiMax);
            SetCoinvalue(p_uiCoinValue);
            SetName(p_strName);
        }

        private RarityInfo() {
            m_uiTypeID = 0;
            m_uiMinRoll = 0;
            m_uiMaxRoll = 0;
            m_uiCoinValue = 0;
            m_strName = string.Empty;
        }

        ~RarityInfo() {
        }

        public int GetTypeID() {
            return m_uiTypeID;
        }

        public void SetTypeID(int p_Val) {
            m_uiTypeID = p_Val;
        }

        public int GetMinDistribution() {
            return m_uiMinRoll;
        }

        public int GetMaxDistribution() {
            return m_uiMaxRoll;
        }

        public int GetCoinValue() {
            return m_uiCoinValue;
        }

        public void SetMinDistribution(int p_Val) {
            // Only the upper end is clamped: 1500 becomes 1000, while a negative value is kept as
            // given, and nothing makes the minimum stay at or below the maximum.
            if(p_Val > 1000) {
                p_Val = 1000;
            }
            m_uiMinRoll = p_Val;
        }

        public void SetMaxDistribution(int p_Val) {
            if(p_Val > 1000) {
                p_Val = 1000;
            }
            m_uiMaxRoll = p_Val;
        }

        public void SetCoinvalue(int p_Val) {
            m_uiCoinValue = p_Val;
        }

        public string GetName() {
            return m_strName;
        }

        /// <summary>
        /// Private, so a rarity's name is fixed once the public constructor has run.
        /// </summary>
        private void SetName(string p_strName) {
            m_strName = p_strName;
        }
    }
}
