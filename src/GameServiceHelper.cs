using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameServiceHelper
{
    // PlayerPrefs keys
    private const string KEY_UFO = "ACH_KEY_UFO";
    /// <summary>
    /// These PlayerPrefs counters persist across sessions. TickCount adds one per call.
    /// </summary>
    private const string KEY_SATELLITE = "ACH_KEY_SATELLITE";
    private const string KEY_BALL_OUT = "ACH_KEY_BALL_OUT";

    /// <summary>
    /// Have to call this first to activate PlayGames on mobile
    /// </summary>
    public static void Activate()
    {
        PlayGames.Activate();
    }

    /// <summary>
    /// Initialize available to all platforms - The intention is that this should be called at the start of the
    /// game and upon receiving an OnApplicationPause event. If the user is authenticated
    /// then it is stored, otherwise the system will attempt to authenticate the user silently.
    /// </summary>
    /// <param name="p_callback"></param>
    /// <param name="p_bSilent"></param>
    public static void InitializeService(System.Action<bool> p_callback = null, bool p_bSilent = false)
    {
        PlayGames.Initialize(p_callback, true);
    }

    /// <summary>
    /// Determines whether device is user is authenticated for achievements / leaderboards.
    /// </summary>
    /// <returns></returns>
    public static bool IsAuthenticated()
    {
        return PlayGames.IsAuthenticated();
    }

    public static void ResetAllAchievements()
    {
    }

    public static void ShowAchievements()
    {
        PlayGames.ShowAchievements();
    }

    public static void ShowLeaderboard()
    {
        PlayGames.ShowLeaderboard();
    }

    public static void TickDestroyedUfo()
    {
        // The count already includes this event. Every call at or past a threshold reports that
        // achievement again, so the 60th UFO reports both the 10 and the 50 achievements.
        float count = TickCount(KEY_UFO);

        // Achievement update
        if (count / 10f >= 1f)
        {
            ReportAchievement(AchievementType.ACH_UFO_DESTROY_10);
        }
        if (count / 50f >= 1f)
        {
            ReportAchievement(AchievementType.ACH_UFO_DESTROY_50);
        }
        if (count / 100f >= 1f)
        {
            ReportAchievement(AchievementType.ACH_UFO_DESTROY_100);
        }
    }

    public static void TickDestroyedSatellite()
    {
        float count = TickCount(KEY_SATELLITE);

        // Achievement update
        if (count / 10f >= 1f)
        {
            ReportAchievement(AchievementType.ACH_SATELLITE_DESTROY_10);
        }
        if (count / 50f >= 1f)
        {
            ReportAchievement(AchievementType.ACH_SATELLITE_DESTROY_50);
        }
        if (count / 100f >= 1f)
        {
            ReportAchievement(AchievementType.ACH_SATELLITE_DESTROY_100);
        }
    }

    public static void TickBallOut()
    {
        float count = TickCount(KEY_BALL_OUT);

        // Achievement update
        if (count >= 1f)
        {
            ReportAchievement(AchievementType.ACH_BALL_OUT_1);
        }
        if (count / 3f >= 1f)
        {
            ReportAchievement(AchievementType.ACH_BALL_OUT_3);
        }
        if (count / 5f >= 1f)
        {
            ReportAchievement(AchievementType.ACH_BALL_OUT_5);
        }
    }

    public static void ReportCoins(int p_coins)
    {
        // Progress is a percentage of one million coins, so 250,000 coins gives 25. PlayGames only
        // sends progress of 100 or more, so this reports only from 1,000,000 coins.
        ReportAchievement(AchievementType.ACH_COINS_1000000, p_coins / 1000000f * 100f);
    }

    public static void ReportStarsPerStadium(int p_stadium, int p_stars)
    {
        // At 60 stars or more the stadium counts as perfect. Below that, nothing is reported.
        int stars = 60;
        if (p_stars >= stars)
        {
            // Stadium specific achievement
            AchievementType achType = AchievementType.ACH_STADIUM_NYC_PERFECT;
            // Maps the zero-based stadium indices 0 to 5 to their achievements.
            switch (p_stadium)
            {
                case 0: achType = AchievementType.ACH_STADIUM_NYC_PERFECT; break;
                case 1: achType = AchievementType.ACH_STADIUM_CHICAGO_PERFECT; break;
                case 2: achType = AchievementType.ACH_STADIUM_DETROIT_PERFECT; break;
                case 3: achType = AchievementType.ACH_STADIUM_TEXAS_PERFECT; break;
                case 4: achType = AchievementType.ACH_STADIUM_SF_PERFECT; break;
                case 5: achType = AchievementType.ACH_STADIUM_PHILLY_PERFECT; break;
            }

            ReportAchievement(achType);
        }
    }

    public static void ReportUnlockAllStadium()
    {
        // Check if all stadium are unlocked
        bool allUnlocked = true;

        SaveMngr save = SaveMngr.Instance;
        // Stadium data is looked up with one-based indices, 1 through STADIUMS.Length. The first
        // locked stadium ends the check.
        for (int i = 0; i < Constants.STADIUMS.Length; ++i)
        {
            if (save.GetCurrentStadiumData(i + 1).bUnlock == false)
            {
                allUnlocked = false;
                break;
            }
        }

        if (allUnlocked == true)
            ReportAchievement(AchievementType.ACH_STADIUM_ALL_UNLOCK);
    }

    public static void ReportCardUpgrade()
    {
        // Check if all cards are upgraded
        bool allUpgraded = true;

        System.Collections.Generic.Dictionary<int, card.CardInstance> cards = card.Database.Instance().GetCards();
        // Qualifies only with at least 24 cards in the database, each at level 3 or higher.
        if (cards.Count >= Constants.CARD_COUNT)
        {
            foreach(System.Collections.Generic.KeyValuePair<int, card.CardInstance> kv in cards)
            {
                if (kv.Value.GetLevel() < Constants.CARD_LEVEL_MAX)
                {
                    allUpgraded = false;
                    break;
                }
            }
        }
        else
        {
            allUpgraded = false;
        }

        if (allUpgraded == true)
            ReportAchievement(AchievementType.ACH_EQUIPMENT_ALL_UPGRADE);
    }

    public static void ReportInning(int p_distance)
    {
        // Needs an inning of at least 2000 distance with no booster or card applied.
        if (p_distance >= 2000)
        {
            // No booster/card
            if (NonMonoManager<BonusManager>.Instance.HasBoosterOrCardApplied() == false)
                ReportAchievement(AchievementType.ACH_INNING_DEFAULT_2000);
        }
    }

    /// <summary>
    /// Report achievement with game specific achievement type with achevement percent
    /// </summary>
    /// <param name="p_achType"></param>
    /// <param name="p_progress"></param>
    public static void ReportAchievement(AchievementType p_achType, double p_progress = 100)
    {
        // Progress defaults to 100, which means fully unlocked.
        PlayGames.ReportProgress(p_achType, p_progress);
    }

    /// <summary>
    /// Report leaderboard with game specific leaderboard type with leaderboard score
    /// </summary>
    /// <param name="p_lbType"></param>
    /// <param name="p_score"></param>
    public static void ReportLeaderboard(LeaderboardType p_lbType, long p_score)
    {
        PlayGames.ReportScore(p_lbType, p_score);
    }

    public static void RetrieveLeaderboard(LeaderboardType p_lbType, bool p_bFriends, System.Action<bool, ILeaderboard> p_callback)
    {
        PlayGames.RetrieveLeaderboard(p_lbType, p_bFriends, p_callback);
    }

    private static float TickCount(string p_key)
    {
        // An unset key reads as 0, so the first call stores and returns 1.
        int count = PlayerPrefs.GetInt(p_key, 0);
        ++count;
        PlayerPrefs.SetInt(p_key, count);
        return count;
    }

    private static void ResetCount(string p_key)
    {
        PlayerPrefs.SetInt(p_key, 0);
    }
}
