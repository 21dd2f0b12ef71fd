/*
 * Leaderboard entry whose name, stadium, picture and score are set only through the constructor
 * and read back through getters.
 */
using UnityEngine;

public class LeaderboardItem
{
    /// <summary>
    /// Every parameter is optional, so new LeaderboardItem() gives empty strings, a null picture
    /// and a score of 0.
    /// </summary>
    public LeaderboardItem(string p_PlayerName = "", string p_Stadium = "", Sprite p_PlayerPicture = null, int p_PlayerScore = 0)
    {
        m_PlayerName = p_PlayerName;
        m_Stadium = p_Stadium;
        m_PlayerPicture = p_PlayerPicture;
        m_PlayerScore = p_PlayerScore;
    }

    public string GetName()
    {
        return m_PlayerName;
    }

    public string GetStadium()
    {
        return m_Stadium;
    }

    public Sprite GetPlayerPicture()
    {
        return m_PlayerPicture;
    }

    public int GetScore()
    {
        return m_PlayerScore;
    }

    private string m_PlayerName;
    private string m_Stadium;
    private Sprite m_PlayerPicture;
    private int m_PlayerScore;
}
