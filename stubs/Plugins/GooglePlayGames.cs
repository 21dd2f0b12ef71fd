// Stand-in for the Google Play Games plug-in (PlayGamesPlatform, PlayGamesLeaderboard). Sign-in
// succeeds at once with a local player; achievements and scores are kept in memory (static,
// readable by tests, cleared by PlayGamesPlatform.Reset()).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames.BasicApi
{
    // src only imports this namespace.
    internal static class BasicApi
    {
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public const string LOCAL_PLAYER_ID = "local-player";
        public const string LOCAL_PLAYER_NAME = "Local Player";

        public static bool DebugLogEnabled = false;

        // Achievement id -> progress reported (0..100).
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        // Leaderboard id -> player id -> best score; tests may add other players (names in PlayerNames).
        public static readonly Dictionary<string, Dictionary<string, long>> Scores = new Dictionary<string, Dictionary<string, long>>();
        public static readonly Dictionary<string, string> PlayerNames = new Dictionary<string, string> { { LOCAL_PLAYER_ID, LOCAL_PLAYER_NAME } };

        private static PlayGamesPlatform s_instance;
        private static bool s_bSignedOut = false;
        private readonly LocalUser m_localUser = new LocalUser(LOCAL_PLAYER_ID, LOCAL_PLAYER_NAME);

        public static PlayGamesPlatform Instance
        {
            get { return s_instance ?? (s_instance = new PlayGamesPlatform()); }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        // Signs out and forgets every achievement and score.
        public static void Reset()
        {
            Instance.m_localUser.SetAuthenticated(false);
            s_bSignedOut = false;
            Achievements.Clear();
            Scores.Clear();
            PlayerNames.Clear();
            PlayerNames[LOCAL_PLAYER_ID] = LOCAL_PLAYER_NAME;
        }

        public ILocalUser localUser
        {
            get { return m_localUser; }
        }

        public void Authenticate(Action<bool> p_callback, bool p_bSilent)
        {
            // A silent sign-in does not undo the player's own sign-out; an interactive one does.
            bool bSignedIn = !(p_bSilent && s_bSignedOut);
            if (bSignedIn)
            {
                s_bSignedOut = false;
                m_localUser.SetAuthenticated(true);
            }
            p_callback(bSignedIn);
        }

        public void Authenticate(ILocalUser p_user, Action<bool> p_callback)
        {
            Authenticate(p_callback, false);
        }

        public bool IsAuthenticated()
        {
            return m_localUser.authenticated;
        }

        public void SignOut()
        {
            s_bSignedOut = true;
            m_localUser.SetAuthenticated(false);
        }

        public void ShowAchievementsUI()
        {
            // Only logs each achievement id with its progress, where the plug-in opens the Play
            // Games achievements screen.
            Debug.Log("[PlayGames] achievements UI: " + string.Join(", ", Achievements.Select(a => a.Key + "=" + a.Value)));
        }

        public void ShowLeaderboardUI()
        {
            // Only logs the board ids, where the plug-in opens the Play Games leaderboards screen.
            Debug.Log("[PlayGames] leaderboards UI: " + string.Join(", ", Scores.Keys));
        }

        public void ReportProgress(string p_strAchievementID, double p_progress, Action<bool> p_callback)
        {
            if (IsAuthenticated())
            {
                double previous;
                Achievements.TryGetValue(p_strAchievementID, out previous);
                Achievements[p_strAchievementID] = Math.Max(previous, p_progress);
            }
            p_callback(IsAuthenticated());
        }

        // Keeps the player's best score on the board.
        public void ReportScore(long p_score, string p_strBoard, Action<bool> p_callback)
        {
            if (IsAuthenticated())
            {
                Dictionary<string, long> byPlayer;
                if (!Scores.TryGetValue(p_strBoard, out byPlayer))
                {
                    Scores[p_strBoard] = byPlayer = new Dictionary<string, long>();
                }
                long previous;
                byPlayer[LOCAL_PLAYER_ID] = byPlayer.TryGetValue(LOCAL_PLAYER_ID, out previous) ? Math.Max(previous, p_score) : p_score;
            }
            p_callback(IsAuthenticated());
        }

        public ILeaderboard CreateLeaderboard()
        {
            return new PlayGamesLeaderboard();
        }

        // Ranks the board's scores (best first; friends-only holds just the local player, who has
        // no friends here) and keeps range.count of them from rank range.from (0 counts as 1).
        public void LoadScores(ILeaderboard p_board, Action<bool> p_callback)
        {
            PlayGamesLeaderboard board = (PlayGamesLeaderboard)p_board;
            if (!IsAuthenticated())
            {
                p_callback(false);
                return;
            }
            Dictionary<string, long> byPlayer;
            Scores.TryGetValue(board.id, out byPlayer);
            // board.timeScope is never read, so every board loads as all-time scores; the plug-in
            // loads daily, weekly or all-time scores as asked.
            IScore[] ranked = (byPlayer ?? new Dictionary<string, long>())
                .Where(s => board.userScope == UserScope.Global || s.Key == LOCAL_PLAYER_ID)
                .OrderByDescending(s => s.Value)
                .Select((s, i) => (IScore)new Score(board.id, s.Value, s.Key, i + 1))
                .ToArray();
            board.m_scores = ranked.Skip(Math.Max(board.range.from, 1) - 1).Take(board.range.count).ToArray();
            board.m_localUserScore = ranked.FirstOrDefault(s => s.userID == LOCAL_PLAYER_ID);
            p_callback(true);
        }

        public void LoadUsers(string[] p_astrUserIDs, Action<IUserProfile[]> p_callback)
        {
            // Names come only from PlayerNames, with no call to the Play Games service, and an id
            // missing from it is left out of the result.
            p_callback(p_astrUserIDs.Where(PlayerNames.ContainsKey).Select(id => (IUserProfile)new UserProfile(id, PlayerNames[id])).ToArray());
        }
    }

    public class PlayGamesLeaderboard : ILeaderboard
    {
        internal IScore[] m_scores = new IScore[0];
        internal IScore m_localUserScore;

        public string id { get; set; }
        public UserScope userScope { get; set; }
        public TimeScope timeScope { get; set; }
        public UnityEngine.SocialPlatforms.Range range { get; set; } = new UnityEngine.SocialPlatforms.Range(1, 25);
        public IScore[] scores { get { return m_scores; } }
        public IScore localUserScore { get { return m_localUserScore; } }

        public void LoadScores(Action<bool> p_callback)
        {
            PlayGamesPlatform.Instance.LoadScores(this, p_callback);
        }
    }
}
