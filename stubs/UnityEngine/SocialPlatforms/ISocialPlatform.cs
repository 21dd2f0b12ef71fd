// Stands in for Unity's UnityEngine.SocialPlatforms interfaces (the social API that Social and the
// Google Play Games plug-in implement): users, scores, leaderboards and the platform itself.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void Authenticate(ILocalUser p_user, Action<bool> p_callback);
		void ReportProgress(string p_achievementID, double p_progress, Action<bool> p_callback);
		void ReportScore(long p_score, string p_board, Action<bool> p_callback);
		ILeaderboard CreateLeaderboard();
		void LoadScores(ILeaderboard p_board, Action<bool> p_callback);
		void LoadUsers(string[] p_userIDs, Action<IUserProfile[]> p_callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> p_callback);
	}

	public interface IScore
	{
		long value { get; }
		string userID { get; }
		int rank { get; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		UserScope userScope { get; set; }
		TimeScope timeScope { get; set; }
		Range range { get; set; }
		IScore[] scores { get; }
		IScore localUserScore { get; }
		void LoadScores(Action<bool> p_callback);
	}

	public enum UserScope
	{
		Global,
		FriendsOnly
	}

	public enum TimeScope
	{
		Today,
		Week,
		AllTime
	}

	// The part of a leaderboard to load: from = first rank (1-based), count = number of scores.
	public struct Range
	{
		public int from;
		public int count;

		public Range(int fromValue, int valueCount)
		{
			from = fromValue;
			count = valueCount;
		}
	}
}
