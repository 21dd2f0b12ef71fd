// Stands in for Unity's UnityEngine.Social (the static front of the active social platform) and
// UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform (its two static calls src makes).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		private static ISocialPlatform s_active;

		// The platform every call goes to; the local one until a plug-in sets its own.
		public static ISocialPlatform Active
		{
			get { return s_active ?? (s_active = new Local()); }
			set { s_active = value; }
		}

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportProgress(string p_achievementID, double p_progress, Action<bool> p_callback)
		{
			Active.ReportProgress(p_achievementID, p_progress, p_callback);
		}

		public static void ReportScore(long p_score, string p_board, Action<bool> p_callback)
		{
			Active.ReportScore(p_score, p_board, p_callback);
		}

		public static ILeaderboard CreateLeaderboard()
		{
			return Active.CreateLeaderboard();
		}

		public static void LoadUsers(string[] p_userIDs, Action<IUserProfile[]> p_callback)
		{
			Active.LoadUsers(p_userIDs, p_callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform : Local
	{
		public static void ResetAllAchievements(Action<bool> p_callback)
		{
			Local platform = Social.Active as Local;
			if (platform != null)
			{
				platform.ResetAchievements();
			}
			if (p_callback != null)
			{
				p_callback(platform != null);
			}
		}

		public static void ShowDefaultAchievementCompletionBanner(bool p_value)
		{
		}
	}
}
