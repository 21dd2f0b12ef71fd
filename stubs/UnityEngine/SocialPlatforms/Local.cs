// Stands in for Unity's default social platform (UnityEngine.SocialPlatforms.Local and the Impl types):
// a local user that signs in at once, achievements and reported scores kept in memory, leaderboards
// loaded from those scores ranked by value.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
	public class Local : ISocialPlatform
	{
		private LocalUser m_localUser;
		private readonly Dictionary<string, double> m_achievements = new Dictionary<string, double>();
		private readonly List<Score> m_scores = new List<Score>();

		public ILocalUser localUser
		{
			get { return m_localUser ?? (m_localUser = new LocalUser("0", "Local User")); }
		}

		public void Authenticate(ILocalUser p_user, Action<bool> p_callback)
		{
			((LocalUser)p_user).SetAuthenticated(true);
			if (p_callback != null)
			{
				p_callback(true);
			}
		}

		public void ReportProgress(string p_achievementID, double p_progress, Action<bool> p_callback)
		{
			bool bOk = localUser.authenticated;
			if (bOk)
			{
				m_achievements[p_achievementID] = p_progress;
			}
			if (p_callback != null)
			{
				p_callback(bOk);
			}
		}

		public void ReportScore(long p_score, string p_board, Action<bool> p_callback)
		{
			bool bOk = localUser.authenticated;
			if (bOk)
			{
				m_scores.Add(new Score(p_board, p_score, localUser.id, 0));
			}
			if (p_callback != null)
			{
				p_callback(bOk);
			}
		}

		public ILeaderboard CreateLeaderboard()
		{
			return new Leaderboard();
		}

		public void LoadScores(ILeaderboard p_board, Action<bool> p_callback)
		{
			List<Score> ranked = m_scores.FindAll(s => s.leaderboardID == p_board.id);
			ranked.Sort((a, b) => b.value.CompareTo(a.value));
			List<IScore> inRange = new List<IScore>();
			IScore localScore = null;
			int first = Math.Max(p_board.range.from, 1);
			for (int i = 0; i < ranked.Count; i++)
			{
				Score score = new Score(ranked[i].leaderboardID, ranked[i].value, ranked[i].userID, i + 1);
				if (localScore == null && score.userID == localUser.id)
				{
					localScore = score;
				}
				if (i + 1 >= first && inRange.Count < p_board.range.count)
				{
					inRange.Add(score);
				}
			}
			((Leaderboard)p_board).SetScores(inRange.ToArray(), localScore);
			if (p_callback != null)
			{
				p_callback(true);
			}
		}

		public void LoadUsers(string[] p_userIDs, Action<IUserProfile[]> p_callback)
		{
			// The local user is the only user this platform knows.
			List<IUserProfile> profiles = new List<IUserProfile>();
			if (Array.IndexOf(p_userIDs, localUser.id) >= 0)
			{
				profiles.Add(localUser);
			}
			p_callback(profiles.ToArray());
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Local social platform: achievements " + m_achievements.Count);
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("Local social platform: scores " + m_scores.Count);
		}

		internal void ResetAchievements()
		{
			m_achievements.Clear();
		}
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class UserProfile : IUserProfile
	{
		protected string m_id;
		protected string m_userName;

		public UserProfile(string p_id, string p_userName)
		{
			m_id = p_id;
			m_userName = p_userName;
		}

		public string id { get { return m_id; } }
		public string userName { get { return m_userName; } }
	}

	public class LocalUser : UserProfile, ILocalUser
	{
		private bool m_authenticated;

		public LocalUser(string p_id, string p_userName) : base(p_id, p_userName)
		{
		}

		public bool authenticated { get { return m_authenticated; } }

		public void Authenticate(Action<bool> p_callback)
		{
			Social.Active.Authenticate(this, p_callback);
		}

		public void SetAuthenticated(bool p_value)
		{
			m_authenticated = p_value;
		}
	}

	public class Score : IScore
	{
		public Score(string p_board, long p_value, string p_userID, int p_rank)
		{
			leaderboardID = p_board;
			value = p_value;
			userID = p_userID;
			rank = p_rank;
		}

		public string leaderboardID { get; private set; }
		public long value { get; private set; }
		public string userID { get; private set; }
		public int rank { get; private set; }
	}

	public class Leaderboard : ILeaderboard
	{
		private IScore[] m_scores = new IScore[0];
		private IScore m_localUserScore;

		public Leaderboard()
		{
			range = new Range(1, 10);
			timeScope = TimeScope.AllTime;
		}

		public string id { get; set; }
		public UserScope userScope { get; set; }
		public TimeScope timeScope { get; set; }
		public Range range { get; set; }
		public IScore[] scores { get { return m_scores; } }
		public IScore localUserScore { get { return m_localUserScore; } }

		public void LoadScores(Action<bool> p_callback)
		{
			Social.Active.LoadScores(this, p_callback);
		}

		public void SetScores(IScore[] p_scores, IScore p_localUserScore)
		{
			m_scores = p_scores;
			m_localUserScore = p_localUserScore;
		}
	}
}
