/*
 * Wraps Unity's Social API on the Game Center platform. Initialize turns on the achievement banner
 * and authenticates, passing the result to the caller. Reporting progress and scores returns
 * silently unless the local user is already authenticated. Achievement and leaderboard ids are the
 * enum names as strings, so each enum member's name must match the id configured on the service.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameCenter : MonoBehaviour
{
    private static System.Action<bool> m_initCallback;

    public static void Initialize(System.Action<bool> p_callback)
    {
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

        // The lambda shields the authentication path from a null caller callback, which is passed
        // on only when it was given.
        AuthenticateUser((bool result) =>
        {
            if (p_callback != null)
                p_callback(result);
        });
    }

    /// <summary>
    /// Start authenticating user with Game Center, if already authenticated, will return
    /// true in the callback. Reporting events and leaderboards will only work if authenticated.
    /// </summary>
    private static bool AuthenticateUser(System.Action<bool> p_callback)
    {
        // When Authenticate calls back later, the lambda's write comes after the method has
        // returned. The returned value is then still false, so the callback is the reliable
        // result.
        bool bIsAuthenticated = false;

        if (Social.localUser.authenticated == true)
        {
            // already authenticated
            bIsAuthenticated = true;
            // Already signed in, so the callback runs at once, inside this call.
            if (p_callback != null)
                p_callback(true);
        }
        else
        {
            // attempt to authenticate
            Social.localUser.Authenticate((bool result) =>
            {
                bIsAuthenticated = result;
                if (p_callback != null)
                    p_callback(result);
            });
        }

        // return whether or not user is logged in
        return bIsAuthenticated;
    }

    public static bool IsAuthenticated()
    {
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// Reset all achievements.  Intended for testing purposes only.
    /// </summary>
    public static void ResetAllAchievements()
    {
        // The outcome is only logged; nothing is returned to the caller.
        GameCenterPlatform.ResetAllAchievements((bool result) =>
        {
            Debug.Log((result == true) ? "Reset achievement succeeded." : "Failed to reset achievement.");
        });
    }

    public static void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    public static void ShowLeaderboard()
    {
        Social.ShowLeaderboardUI();
    }

    public static void ReportProgress(AchievementType p_achType, double p_progress)
    {
        if (IsAuthenticated() == false)
            return;

        // The enum name is the achievement id, for example a member named ACH_X reports to the id
        // "ACH_X".
        Social.ReportProgress(p_achType.ToString(), p_progress, (bool result) =>
        {
            Debug.Log((result == true) ? "Reported achievement: " + p_achType.ToString() : "Failed to report achievement: " + p_achType.ToString());
        });
    }

    public static void ReportScore(LeaderboardType p_lbType, long p_score)
    {
        if (IsAuthenticated() == false)
            return;

        Social.ReportScore(p_score, p_lbType.ToString(), (bool result) =>
        {
            Debug.Log((result == true) ? "Reported score: " + p_lbType.ToString() : "Failed to report score: " + p_lbType.ToString());
        });
    }

    public static void RetrieveLeaderboard(LeaderboardType p_lbType, bool p_bFriends, System.Action<bool, ILeaderboard> p_callback)
    {
        // Create leaderboard using query parameters.
        ILeaderboard lb = Social.CreateLeaderboard();
        lb.id = p_lbType.ToString();
        // Friends-only or global scope; the other query settings keep their library defaults.
        lb.userScope = (p_bFriends == true) ? UserScope.FriendsOnly : UserScope.Global;
        
        // Retrieve leaderboard and scores with query parameters.
        lb.LoadScores((bool result) =>
        {
            // The callback receives the same leaderboard object, which now holds the loaded scores
            // when result is true.
            p_callback(result, lb);
        });
    }
}
