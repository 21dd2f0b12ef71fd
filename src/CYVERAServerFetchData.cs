/*
 * Holds one lazily created instance whose constructor allocates fixed-size challenge and stadium
 * progress arrays and empty card and booster count dictionaries. Its static helper turns an
 * id-to-quantity dictionary into a form-style "items=[...]" JSON array string. That string has one
 * entry for every id from 1 to the context's maximum, and ids missing from the dictionary get a
 * quantity of zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class CYVERAServerFetchData
{
    private const int STADIUM_SIZE = 6;
    private const int CHALLENGE_SIZE = 3;
    public enum CardContext
    {
        eCARD,
        eBOOSTER
    }
    private float m_fFetchCoins;
    private float m_fFetchBucks;
    public struct ServerChallengeProgress
    {
        public int iChallengeID;
        public int iCurValue;
    }
    public struct ServerStageProgress
    {
        public int iStadiumID;
        public List<int> listScore;
        public List<int> listDistance;
    }

    private ServerChallengeProgress[] m_lServerChallengeProgress;
    private ServerStageProgress[] m_lServerStageProgress;

    private Dictionary<int, int> m_dictServerCard;
    private Dictionary<int, int> m_dictServerBoosters;

    private static CYVERAServerFetchData m_pInstance = null;
    public CYVERAServerFetchData()
    {
        Init();
    }

    /// <summary>
    /// The instance is created on the first read of this property rather than when the type loads.
    /// </summary>
    public static CYVERAServerFetchData Instance
    {
        get
        {
            if (m_pInstance == null)
            {
                m_pInstance = new CYVERAServerFetchData();
            }

            return m_pInstance;
        }
    }

    bool Init()
    {
        m_lServerChallengeProgress = new ServerChallengeProgress[CHALLENGE_SIZE];
        // Array elements are default structs, so listScore and listDistance start null until they
        // are assigned.
        m_lServerStageProgress = new ServerStageProgress[STADIUM_SIZE];
        m_dictServerCard = new Dictionary<int, int>();
        m_dictServerCard.Clear();
        m_dictServerBoosters = new Dictionary<int, int>();
        m_dictServerBoosters.Clear();

        return true;
    }

    /// <summary>
    /// Builds the text by string concatenation rather than through a JSON library, and every id and
    /// quantity is written as a quoted string, not a number.
    /// </summary>
    public static string ConvertCardsToJson(Dictionary<int, int> p_dict, CardContext p_eType)
    {
        if (p_dict.Count < 0)
            return "[]";

        string strItems = string.Empty;
        string strType = string.Empty;
        bool bIsExistNotUpdatedItemList = false;
        int iMaxItems = 0;
        int iValue = 0;

        switch (p_eType)
        {
            case CardContext.eBOOSTER:
                strType = "booster";
                bIsExistNotUpdatedItemList = true;
                iMaxItems = Constants.BOOSTER_MAX; // for now, server items are constantly 13!
                break;
            case CardContext.eCARD:
                strType = "card";
                iMaxItems = Constants.CARD_MAX;
                break;
        }
        strItems = "items=[";

        // Ids are 1-based. With a maximum of 3 and the dictionary {2:5}, the entries are id 1 with
        // quantity 0, id 2 with quantity 5 and id 3 with quantity 0. Keys outside 1..max are
        // ignored.
        for (int i = 0; i < iMaxItems; i++)
        {
            if (p_dict.ContainsKey(i + 1))
                iValue = p_dict[i + 1];
            else
                iValue = 0;

            if (bIsExistNotUpdatedItemList)
                strItems += "{\"item_id\":\"" + (i + 1) + "\",\"context\":\"" + strType + "\",\"quantity\":\"" + iValue + "\"}";
            else
                strItems += "{\"item_id\":\"" + (i + 1) + "\",\"context\":\"" + strType + "\",\"quantity\":\"" + iValue + "\"}";

            // Commas go only between entries, so the last entry has none. If the maximum is 0, the
            // loop never runs and the result is items=[].
            if (i != iMaxItems - 1)
                strItems += ",";
        }

        strItems += "]";

        return strItems;
    }
}
