/*
 * Holds plain data for card packs: a roll range with card and boost counts, a guarantee of a
 * number of cards of one rarity ID and type, and a forced ID with a type. Each pack class has an
 * empty constructor and an Init method that fills its public fields, so callers construct first
 * and then call Init.
 */
using UnityEngine;

namespace card
{
    public class CardAwardInfo
    {
        private int m_uiCardId;
        private int m_uiPreAwardLevel;
        private int m_uiPostAwardLevel;
        private float m_fAnimStart;
        private float m_fAnimEnd;
        private float m_fAnimDelay;

        public CardAwardInfo(){}
    }

    public class PackContent
    {
        public int m_uiMinRoll;
        public int m_uiMaxRoll;
        public int m_uiNumCards;
        public int m_uiNumBoosts;

        public PackContent()
        {

        }
        /// <summary>
        /// Stores the arguments unchanged; nothing here checks that the minimum roll is not above
        /// the maximum or that the counts are non-negative.
        /// </summary>
        public void InitPackContent(int p_uiMin, int p_uiMax, int p_uiCards, int p_uiBoosts)
        {
            m_uiMinRoll = p_uiMin;
            m_uiMaxRoll = p_uiMax;
            m_uiNumCards = p_uiCards;
            m_uiNumBoosts = p_uiBoosts;

        }
    }
    public class PackGuarantee
    {
        public int m_uiNum;
        public int m_eRarityID;
        public PackGuaranteeType m_eType;

        public PackGuarantee()
        {

        }
        public void InitPackGuarantee(int p_uiNum, int p_eRarityID, PackGuaranteeType p_eType)
        {
            m_uiNum = p_uiNum;
            m_eRarityID = p_eRarityID;
            m_eType = p_eType;
        }
    }
    public class PackForced
    {
        public PackGuaranteeType m_eType;
        public int m_uiID;

        public PackForced()
        {

        }
        /// <summary>
        /// Takes the ID before the type, the reverse of the order in which the fields are declared.
        /// </summary>
        public void InitPackForced(int p_uiID, PackGuaranteeType p_eType)
        {
            m_uiID = p_uiID;
            m_eType = p_eType;

        }
    }
}
