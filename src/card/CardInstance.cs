#if DEBUG_LEVEL_DEBUG || ALLOW_JOKE_CODE
#define DEBUG_LEVEL_LOG
#endif

using System.Collections.Generic;

namespace card
{
    public class CardInstance
    {
        CardInfo    m_pCardInfo = null;
        int         m_uiUniqueInstanceID = 0;
        int         m_uiNumCopiesOwned = 0;
        int         m_iSlotNum = -1;

        public bool WasPreviouslyLevelMax { get; set; }
        public bool IsNew { get; set; }

        public CardInstance(int p_uiCardNum, int p_uiInstanceID, int p_uiNumCopiesOwned, int p_iEquipSlotNum)
        {
            m_pCardInfo = card.Database.Instance().GetCardInfo(p_uiCardNum);
            m_uiUniqueInstanceID = p_uiInstanceID;
            m_uiNumCopiesOwned = p_uiNumCopiesOwned;
            m_iSlotNum = p_iEquipSlotNum;

            D.assert(m_uiNumCopiesOwned > 0, "card::CardInstance::CardInstance -- How do you have a Card Instance but don't own any copies of that Card?");
            D.assert(m_pCardInfo != null, "card::CardInstance::CardInstance -- How did you make a Card Instance without any Card Info?");
        }

        public int UniqueInstanceID()
        {
            return m_uiUniqueInstanceID;
        }

        public int NumCopiesOwned()
        {
            return m_uiNumCopiesOwned;
        }

        public bool IsEquipped()
        {
            return GetEquip() >= 0;
        }

        public int GetEquip()
        {
            return m_iSlotNum;
        }

        public void SetEquip(int p_iSlotNum)
        {
            m_iSlotNum = p_iSlotNum;
        }

        public void AddAnotherCopy()
        {
            D.assert(m_uiNumCopiesOwned > 0, "card::CardInstance::AddAnotherCopy -- How do you have a Card Instance but don't own any copies of that Card?");

            int iMaxLevel = Database.Instance().GetMaxLevel();
            D.assert(iMaxLevel > 0, "card::CardInstance::AddAnotherCopy -- Cannot find highest Level in Card Database");

            if (iMaxLevel > 0)
            {
                int iMaxLevelNumCardsReq = Database.Instance().GetNumCardsRequiredForLevel(iMaxLevel);
                D.assert(iMaxLevelNumCardsReq> 0, "card::CardInstance::AddAnotherCopy -- Highest Level in Card Database has no Level Info");

                if (iMaxLevelNumCardsReq > 0 && m_uiNumCopiesOwned + 1 <= iMaxLevelNumCardsReq)
                {
                    m_uiNumCopiesOwned++;
                }
            }
        }

        public void DeductCopy()
        {
            D.assert(m_uiNumCopiesOwned > 0, "card::CardInstance::AddAnotherCopy -- How do you have a Card Instance but don't own any copies of that Card?");

            m_uiNumCopiesOwned--;
        }

        public int GetLevel()
        {
            D.assert(m_uiNumCopiesOwned > 0, "card::CardInstance::Level -- How do you have a Card Instance but don't own any copies of that Card?");

            int iLevel = 0;

            int iMaxLevel = Database.Instance().GetMaxLevel();
            D.assert(iMaxLevel > 0, "card::CardInstance::Level -- Cannot find highest Level in Card Database");

            if (iMaxLevel > 0)
            {
                for (int i = iMaxLevel; i > 0; i--)
                {
                    int iNumCardsReq = Database.Instance().GetNumCardsRequiredForLevel(i);
                    if (m_uiNumCopiesOwned >= iNumCardsReq)
                    {
                        iLevel = i;
                        break;
                    }
                }
            }

            D.assert(iLevel > 0, "card::CardInstance::Level -- Cannot find Card Level for this Card Instance");

            return iLevel;
        }

        public float GetProgressForNextLevel()
        {
            D.assert(m_uiNumCopiesOwned > 0, "card::CardInstance::NumCopiesForNextLevel -- How do you have a Card Instance but don't own any copies of that Card?");

            float fProgressForNextLevel = 0;

            int iMaxLevel = Database.Instance().GetMaxLevel();
            int iCurrentLevel = GetLevel();

            if (iCurrentLevel == iMaxLevel)
            {
                fProgressForNextLevel = 1f;
            }
            else
            {
                int iNextLevelIdx = iCurrentLevel + 1;

                int iCurrentLevelCardReq = Database.Instance().GetNumCardsRequiredForLevel(iCurrentLevel);
                int iNumCardsDifBtwCurrLevelAndNextLevel =
                    (Database.Instance().GetNumCardsRequiredForLevel(iNextLevelIdx) -
                    Database.Instance().GetNumCardsRequiredForLevel(iCurrentLevel));
                
                int iCurrentNumCopiesSurplusCurrentLevel = m_uiNumCopiesOwned - iCurrentLevelCardReq;
                
                if (iNumCardsDifBtwCurrLevelAndNextLevel != 0)
                {
                    if (iCurrentLevel == 1)
                    {
                        fProgressForNextLevel = (float)(iCurrentNumCopiesSurplusCurrentLevel - 1) / (float)(iNumCardsDifBtwCurrLevelAndNextLevel - 1);
                    }
                    else 
                    {
                        fProgressForNextLevel = (float)iCurrentNumCopiesSurplusCurrentLevel / (float)iNumCardsDifBtwCurrLevelAndNextLevel;
                    }
                }
            }

            return fProgressForNextLevel;
        }

        public int GetNumCopiesForNextLevel()
        {
            D.assert(m_uiNumCopiesOwned > 0, "card::CardInstance::NumCopiesForNextLevel -- How do you have a Card Instance but don't own any copies of that Card?");

            int iNumCopiesForNextLevel = 0;

            int iMaxLevel = Database.Instance().GetMaxLevel();
            D.assert(iMaxLevel > 0, "card::CardInstance::NumCopiesForNextLevel -- Cannot find highest Level in Card Database");

            if (iMaxLevel > 0)
            {
                int iCardLevel = GetLevel();
                D.assert(iCardLevel > 0, "card::CardInstance::NumCopiesForNextLevel -- Cannot find current Card Level for this Card Instance");

                if (iCardLevel > 0)
                {
                    if (iCardLevel == iMaxLevel)
                    {
                        iNumCopiesForNextLevel = 1;
                    }
                    else
                    if (iCardLevel < iMaxLevel)
                    {
                        iNumCopiesForNextLevel = Database.Instance().GetNumCardsRequiredForLevel(iCardLevel + 1) - m_uiNumCopiesOwned;
                    }
                    else
                    {
                        D.assert(iCardLevel <= iMaxLevel, "card::CardInstance::NumCopiesForNextLevel -- The current Card Level for this Card Instance is higher than the max Level in the Database");
                    }
                }
            }

            D.assert(iNumCopiesForNextLevel > 0, "card::CardInstance::NumCopiesForNextLevel -- Cannot find num copies for next Card Level for this Card Instance");

            return iNumCopiesForNextLevel;
        }

        public CardInfo GetCardInfo()
        {
            return m_pCardInfo;
        }

        public int GetNumCopiesOwned()
        {
            return m_uiNumCopiesOwned;
        }

        public int GetInstanceID()
        {
            return m_uiUniqueInstanceID;
        }

        public void ClearCards()
        {
            m_uiNumCopiesOwned = 0;
        }

        public void GetCurrentEffects(List<CardBoostInfo> p_plEffects_Out)
        {
            D.assert(p_plEffects_Out != null && p_plEffects_Out.Count == 0);
            if (p_plEffects_Out == null || p_plEffects_Out.Count != 0)
                return;

            int iLevel = GetLevel();

            Dictionary<string, CardBoostInfo> mAllBoostInfos = m_pCardInfo.GetBoostInfo();
            foreach (KeyValuePair<string, CardBoostInfo> it in mAllBoostInfos)
            {
                CardBoostInfo pBoostInfo = it.Value;
                if(pBoostInfo.GetLevel() == iLevel)
                {
                    p_plEffects_Out.Add(pBoostInfo);
                }
            }
        }

        public int GetLevelWithCardDown(int p_iCardDownAmount)
        {
            D.assert(m_uiNumCopiesOwned > 0, "card::CardInstance::GetLevelWithCardDown -- How do you have a Card Instance but don't own any copies of that Card?");

            int iLevel = 0;

            int iMaxLevel = Database.Instance().GetMaxLevel();
            D.assert(iMaxLevel > 0, "card::CardInstance::Level -- Cannot find highest Level in Card Database");

            if (iMaxLevel > 0)
            {
                for (int i = iMaxLevel; i > 0; i--)
                {
                    int iNumCardsReq = Database.Instance().GetNumCardsRequiredForLevel(i);
                    if ((m_uiNumCopiesOwned - p_iCardDownAmount) >= iNumCardsReq)
                    {
                        iLevel = i;
                        break;
                    }
                }
            }

            D.assert(iLevel > 0, "card::CardInstance::GetLevelWithCardDown -- Cannot find Card Level for this Card Instance");

            return iLevel;
        }

        public float GetProgressForNextLevelWithCardDown(int p_iCardDownAmount)
        {
            D.assert(m_uiNumCopiesOwned > 0, "card::CardInstance::GetProgressForNextLevelWithCardDown -- How do you have a Card Instance but don't own any copies of that Card?");

            float fProgressForNextLevel = 0;

            int iMaxLevel = Database.Instance().GetMaxLevel();
            
            int iNewCurrentLevelWithCardDown = GetLevelWithCardDown(p_iCardDownAmount);
            if (iNewCurrentLevelWithCardDown == iMaxLevel)
            {
                if (WasPreviouslyLevelMax == true)
                {
                    //handle animation for going down a level
                    int iNumCardReqforCurrentLevel = Database.Instance().GetNumCardsRequiredForLevel(iMaxLevel-1);
                    int iNumCardsDifBtwLevels = Database.Instance().GetNumCardsRequiredForLevel(iMaxLevel) - iNumCardReqforCurrentLevel;
                    
                    fProgressForNextLevel = (float)(m_uiNumCopiesOwned - p_iCardDownAmount- iNumCardReqforCurrentLevel-1) / (float)iNumCardsDifBtwLevels;
                }
                else
                {
                    fProgressForNextLevel = 1.0f;
                }
            }
            else
            {
                
                int iNextLevelWithCardDown = iNewCurrentLevelWithCardDown + 1;

                int iCurrentLevelCardReq = Database.Instance().GetNumCardsRequiredForLevel(iNewCurrentLevelWithCardDown);
                int iNumCardsDifBtwCurrLevelAndNextLevelWithCardDown =
                    (Database.Instance().GetNumCardsRequiredForLevel(iNextLevelWithCardDown) -
                    Database.Instance().GetNumCardsRequiredForLevel(iNewCurrentLevelWithCardDown));

                int iCurrentNumCopiesSurplusCurrentLevel = m_uiNumCopiesOwned - p_iCardDownAmount - iCurrentLevelCardReq;

                if (iNumCardsDifBtwCurrLevelAndNextLevelWithCardDown != 0)
                {
                    if (iNewCurrentLevelWithCardDown == 1)
                    {
                        fProgressForNextLevel = (float)(iCurrentNumCopiesSurplusCurrentLevel - 1) / (float)(iNumCardsDifBtwCurrLevelAndNextLevelWithCardDown - 1);
                    }
                    else
                    {
                        fProgressForNextLevel = (float)iCurrentNumCopiesSurplusCurrentLevel / (float)iNumCardsDifBtwCurrLevelAndNextLevelWithCardDown;
                    }
                }
            }

            return fProgressForNextLevel;
        }
    }
}
