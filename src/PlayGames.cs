/*
 * Connects the game's achievement and leaderboard enums to Google Play Games. The platform is
 * activated once per session, then authenticated. Each enum value is turned into a service id by
 * using it as an index into the id tables. Reports are dropped when the user is not authenticated
 * or the value is outside a table. Leaderboard queries are built with fixed settings and answered
 * through the caller's callback.
 */
using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class PlayGames : MonoBehaviour
{
    /// <summary>
    /// Indexed by (int)AchievementType, so the order must follow the enum. It has 19 entries, and
    /// higher enum values are ignored.
    /// </summary>
    private static string[] m_gplayAchievementId = new string[]
    {
        "ACHIEVEMENT_ID_01",
        "ACHIEVEMENT_ID_02",
        "ACHIEVEMENT_ID_03",
        "ACHIEVEMENT_ID_04",
        "ACHIEVEMENT_ID_05",
        "ACHIEVEMENT_ID_06",
        "ACHIEVEMENT_ID_07",
        "ACHIEVEMENT_ID_08",
        "ACHIEVEMENT_ID_09",
        "ACHIEVEMENT_ID_10",
        "ACHIEVEMENT_ID_11",
        "ACHIEVEMENT_ID_12",
        "ACHIEVEMENT_ID_13",
        "ACHIEVEMENT_ID_14",
        "ACHIEVEMENT_ID_15",
        "ACHIEVEMENT_ID_16",
        "ACHIEVEMENT_ID_17",
        "ACHIEVEMENT_ID_18",
        "ACHIEVEMENT_ID_19"
    };

    /// <summary>
    /// Indexed by (int)LeaderboardType. It has 6 entries.
    /// </summary>
    private static string[] m_gplayLeaderboardId = new string[]
    {
        "LEADERBOARD_ID_01",
        "LEADERBOARD_ID_02",
        "LEADERBOARD_ID_03",
        "LEADERBOARD_ID_04",
        "LEADERBOARD_ID_05",
        "LEADERBOARD_ID_06",
    };

    private static bool m_bActivated = false;

    public static void Activate()
    {
        if (m_bActivated == true)
            return; // Activate PlayGames only once per game session

        m_bActivated = true;

        PlayGamesPlatform.DebugLogEnabled = false;
        PlayGamesPlatform.Activate();
        // The first sign-in after activation uses false for p_bSilent and passes no callback.
        Initialize(null, false);
    }

    public static void Initialize(Action<bool> p_callback, bool p_bSilent)
    {
        AuthenticateUser((bool result) =>
        {
            if (p_callback != null)
                p_callback(result);
        }, p_bSilent);
    }

    /// <summary>
    /// When the user is already authenticated, this returns without invoking p_callback, so callers
    /// of Initialize get no callback in that case.
    /// </summary>
    private static bool AuthenticateUser(Action<bool> p_callback, bool p_bSilent)
    {
        if (IsAuthenticated() == true)
            return true;

        PlayGamesPlatform.Instance.Authenticate(p_callback, p_bSilent);
        return false; // Not authenticated yet
    }

    public static bool IsAuthenticated()
    {
        return PlayGamesPlatform.Instance.IsAuthenticated();
    }

    public static void ResetAllAchievements()
    {
    }

    public static void ShowAchievements()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    public static void ShowLeaderboard()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    public static void ReportProgress(AchievementType p_achType, double p_progress)
    {
        if (IsAuthenticated() == false)
            return;

        if ((int)p_achType >= m_gplayAchievementId.Length)
            return;

        // Partial progress is dropped and completion is always sent as 100. For example, 50 sends
        // nothing, while 120 unlocks the achievement.
        if (p_progress >= 100d)
        {
            string achId = m_gplayAchievementId[(int)p_achType];

            PlayGamesPlatform.Instance.ReportProgress(achId, 100, (bool result) =>
            {
                Debug.Log((result == true) ? "Reported achievement: " + p_achType : "Failed to report achievement: " + p_achType);
            });
        }
    }

    public static void ReportScore(LeaderboardType p_lbType, long p_score)
    {
        if (IsAuthenticated() == false)
            return;

        if ((int)p_lbType >= m_gplayLeaderboardId.Length)
            return;

        string lbId = m_gplayLeaderboardId[(int)p_lbType];
        PlayGamesPlatform.Instance.ReportScore(p_score, lbId, (bool result) =>
        {
            Debug.Log((result == true) ? "Reported score: " + p_lbType : "Failed to report score: " + p_lbType);
        });
    }

    public static void RetrieveLeaderboard(LeaderboardType p_lbType, bool p_bFriends, Action<bool, ILeaderboard> p_callback)
    {
        // An out-of-range type returns without invoking p_callback.
        if ((int)p_lbType >= m_gplayLeaderboardId.Length)
            return;

        // Create leaderboard using query parameters.
        ILeaderboard lb = PlayGamesPlatform.Instance.CreateLeaderboard();
        // The platform's leaderboard is used as PlayGamesLeaderboard so that id, scopes and range
        // can be set on it.
        PlayGamesLeaderboard pgLeaderboard = lb as PlayGamesLeaderboard;
        pgLeaderboard.id = m_gplayLeaderboardId[(int)p_lbType];
        pgLeaderboard.userScope = (p_bFriends == true) ? UserScope.FriendsOnly : UserScope.Global;
        pgLeaderboard.timeScope = TimeScope.AllTime;
        // Unity's Range takes a start and a count, so this asks for 10 entries starting at 0.
        pgLeaderboard.range = new UnityEngine.SocialPlatforms.Range(0, 10);

        // Retrieve leaderboard and scores with query parameters.
        pgLeaderboard.LoadScores((bool result) =>
        {
            // The query object itself is handed back and holds the loaded scores.
            p_callback(result, pgLeaderboard);
        });
    }
}
