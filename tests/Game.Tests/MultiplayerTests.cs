using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	static GameServer s_server;
	static bool Idle() { return !BaseCanvas<LoadingOverlay>.Instance.IsOpen && !CYVERAServer.IsProcessBusy(); }
	static void Wait(float p_fSeconds) { float fEnd = Time.time + p_fSeconds; Boot.RunUntil(() => Time.time > fEnd && Idle(), 10f); }

	// The game pointed at the stand-in, booted to the idle title (its intro's animation event ends it), then logged in
	// with the title's Facebook button.
	static GameServer.User LoggedIn(string p_dir)
	{
		System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", s_server.Url);
		System.Environment.SetEnvironmentVariable("GAME_ACCOUNT_URL", s_server.AccountUrl);
		Boot.ToTitle(p_dir);
		Wait(1.5f);
		if (!CYVERAServer.IsLogin) BaseCanvas<TitleOverlay>.Instance.OnClickFacebook();
		Boot.RunUntil(() => CYVERAServer.IsLogin && Idle(), 10f);
		Wait(0.5f);
		return s_server.FindUser(Facebook.FB.LocalUser.Id);
	}

	static void Serve() { Facebook.FB.Reset(); s_server = GameServer.Start(GameServer.FreePort()); }

	static void Done() { s_server.Stop(); s_server = null; GameServerTests.NoFixedAddress(); Facebook.FB.Reset(); Facebook.FB.Friends.Clear(); }

	// A returning player (onboarding and tutorial done), logged in, with the multiplayer screen open and its list loaded.
	static GameServer.User ToMultiplayer()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		UserSettingsManager.Instance.IsOnboardingDone = UserSettingsManager.Instance.IsTutorialDone = true;
		SaveMngr.Instance.SaveUserSettings();
		GameServer.User me = LoggedIn(dir);
		BaseCanvas<TitleOverlay>.Instance.OnClickMultiplayer();
		Wait(2.5f);
		return me;
	}

	// The loadout's Next starts the match; it is played pitch by pitch as PlayGameTests plays; at its end (no extra pitch
	// in a match) the pause panel's Next leads (through the reward screen) to the multiplayer result; Send; returns the score.
	static int PlayAndSend(int p_iHitEvery)
	{
		BaseCanvas<CardsAndBoostsOverlay>.Instance.OnClickNext();
		Boot.RunUntil(() => BaseCanvas<PlayOverlay>.Instance != null && BaseCanvas<PlayOverlay>.Instance.IsOpen, 30f);
		BaseCanvas<PlayOverlay>.Instance.OnClickPlay();
		for (int i = 0; i < 9; i++) PlayGameTests.Pitch(p_iHitEvery > 0 && i % p_iHitEvery == 0);
		int iScore = NonMonoManager<ScoreMngr>.Instance.TotalScore();
		Boot.RunUntil(() => BaseCanvas<AchievementsOverlay>.Instance.IsOpen, 5f);
		BaseCanvas<AchievementsOverlay>.Instance.OnClickNext();
		// Local challenges met in the match are paid first, on the reward screen.
		if (BaseCanvas<EndGameRewardOverlay>.Instance.IsOpen) BaseCanvas<EndGameRewardOverlay>.Instance.OnClickNextMultiplayer();
		Assert.True(BaseCanvas<MPEndGameOverlay>.Instance.IsOpen);
		BaseCanvas<MPEndGameOverlay>.Instance.OnClickSend();
		Boot.RunUntil(() => BaseCanvas<PromptOverlay>.Instance.IsOpen, 10f);
		Assert.Equal("Result sent!", Boot.Field<UnityEngine.UI.Text>(BaseCanvas<PromptOverlay>.Instance, "m_txtMessage").text);
		return iScore;
	}

	// A match's target is the opponent's score, 0 for one not yet played: the score board's target animation divides by its digit count and
	// throws, as it would on a device; nothing else may.
	static void Clean() { Assert.All(Player.Exceptions, e => Assert.Contains("AnimateTargetScoreBoardUI", e.StackTrace)); }

	static ChallengerDataDisplay[] Rows() { return Object.FindObjectsOfType<ChallengerDataDisplay>().Where(r => r.gameObject.activeInHierarchy).ToArray(); }

	static int Count(string p_strPath) { return s_server.Requests.Count(r => r.Split(' ')[1] == p_strPath); }

	[Fact]
	public void LoginCreatesTheUserOnceRewardsOnceAndLogoutResetsProgress()
	{
		try
		{
			Serve();
			string dir = Boot.NewDataFolder();
			GameServer.User me = LoggedIn(dir);
			int iBucks = NonMonoManager<PlayerDataMngr>.Instance.Bucks;
			Assert.Equal(5, iBucks);
			NonMonoManager<PlayerDataMngr>.Instance.AddPlayerCoins(300);
			SaveMngr.Instance.AddCurrency(Currency.eCOINS);
			SaveMngr.Instance.SavePlayerData();
			int iCoins = NonMonoManager<PlayerDataMngr>.Instance.Coins;

			// A second login (the next start, Facebook still signed in) finds the user: no second one, no second reward.
			Assert.Equal(me, LoggedIn(dir));
			Assert.Single(s_server.Users);
			Assert.Equal(1, Count("/user/create_user.json"));
			Assert.True(Count("/user/validate_user.json") >= 2);
			Assert.Equal(iBucks, NonMonoManager<PlayerDataMngr>.Instance.Bucks);

			// Logout from the multiplayer screen: the progress goes up, then local progress is reset and the screen reloads.
			BaseCanvas<TitleOverlay>.Instance.OnClickMultiplayer();
			Wait(2.5f);
			BaseCanvas<MultiplayerOverlay>.Instance.OnClickFB();
			Assert.True(BaseCanvas<MPLogoutCloudSyncOverlay>.Instance.IsOpen);
			BaseCanvas<MPLogoutCloudSyncOverlay>.Instance.FBLogout();
			Boot.RunUntil(() => !CYVERAServer.IsLogin, 10f);
			Boot.RunUntil(() => GameLoopMngr.Instance.Loaded && BaseCanvas<TitleOverlay>.Instance != null, 10f);
			Assert.Equal(iCoins, (int)me.Progress["currency"]["coins"]);
			Assert.False(Facebook.FB.IsLoggedIn);
			Assert.True(NonMonoManager<PlayerDataMngr>.Instance.Coins < iCoins);

			// The connect offer logs in again: the same user, no second reward.
			BaseCanvas<ConnectOverlay>.Instance.OnClickConnect();
			Boot.RunUntil(() => CYVERAServer.IsLogin && Idle(), 10f);
			Assert.Equal(1, Count("/user/create_user.json"));
			Assert.Equal(0, NonMonoManager<PlayerDataMngr>.Instance.Bucks);
			Assert.Empty(Player.Exceptions);
		}
		finally { Done(); }
	}

	[Fact]
	public void AChallengeToAFriendIsPlayedSentListedAsOutgoingAndItsResultClaimed()
	{
		try
		{
			Facebook.FB.Friends.Add(new Facebook.FBUser("200000000000002", "Friend Player"));
			Serve();
			GameServer.User friend = s_server.AddUser("200000000000002", "Friend");
			GameServer.User me = ToMultiplayer();
			// The first ask for the friends' server ids finds the server busy; the retry gets them.
			s_server.Busy["/user/friend/list.json"] = 1;
			BaseCanvas<MultiplayerOverlay>.Instance.OnClickFriends();
			FBFriendsOverlay friends = BaseCanvas<FBFriendsOverlay>.Instance;
			Wait(0.5f);
			BaseCanvas<PromptOverlay>.Instance.OnClickOkay();
			FBFriendDataDisplay row = Boot.Field<GameObject>(friends, "m_objFriendData").GetComponent<FBFriendDataDisplay>();
			Assert.Equal(friend.Id, row.FBFriend.GetUserID());
			row.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
			friends.OnClickFriend(row);
			friends.OnClickStart();
			int iScore = PlayAndSend(3);
			BaseCanvas<PromptOverlay>.Instance.OnClickOkay();
			Boot.RunUntil(() => BaseCanvas<TitleOverlay>.Instance != null && GameLoopMngr.Instance.Loaded, 30f);

			GameServer.Challenge sent = Assert.Single(s_server.Challenges);
			Assert.Equal((me.Id, friend.Id, iScore, "new_york", "pending"), (sent.From, sent.To, sent.FromScore, sent.Context, sent.Status));
			Assert.Contains("match " + me.Id + " -> " + friend.Id, s_server.Messages);
			Clean();
			Player.Exceptions.Clear();

			// Listed as outgoing, waiting; once the friend has played it, the result is shown and its reward claimed.
			BaseCanvas<TitleOverlay>.Instance.OnClickMultiplayer();
			Wait(2.5f);
			ChallengerDataDisplay mine = Assert.Single(Rows());
			Assert.Equal((MultiplayerChallengeType.eTYPE_Outgoing, iScore), (mine.MPChallenge.GetChallengeType(), mine.MPChallenge.GetUserScore()));
			Assert.Equal("WAITING", Boot.Field<UnityEngine.UI.Text>(mine, "m_textStatus").text);
			(sent.ToScore, sent.Status) = (iScore + 1, "completed");
			BaseCanvas<MultiplayerOverlay>.Instance.OnClickBack();
			BaseCanvas<TitleOverlay>.Instance.OnClickMultiplayer();
			Wait(2.5f);
			mine = Assert.Single(Rows());
			Assert.Equal("LOSE", Boot.Field<UnityEngine.UI.Text>(mine, "m_textStatus").text);
			int iCoins = NonMonoManager<PlayerDataMngr>.Instance.Coins;
			mine.OnClickClaimRewards();
			BaseCanvas<MPRewardsOverlay>.Instance.OnClickClaim();
			Assert.Equal(iCoins + 20, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
			Assert.True(sent.FromRead);
			Assert.Empty(Rows());
			// Claimed: the next visit neither lists it nor pays it again.
			Refresh();
			Assert.Empty(Rows());
			Assert.Equal(iCoins + 20, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
			Assert.Empty(Player.Exceptions);
		}
		finally { Done(); }
	}

	static void Refresh() { BaseCanvas<MultiplayerOverlay>.Instance.OnClickBack(); BaseCanvas<TitleOverlay>.Instance.OnClickMultiplayer(); Wait(2.5f); }

	[Fact]
	public void IncomingChallengesAreDeclinedOrAcceptedPlayedCompletedAndRewardedThenMarkedReadOnce()
	{
		try
		{
			Serve();
			GameServer.User other = s_server.AddUser("200000000000003", "Rival");
			GameServer.User me = ToMultiplayer();
			GameServer.Challenge declined = s_server.AddChallenge(other.Id, me.Id, 500, "new_york"), accepted = s_server.AddChallenge(other.Id, me.Id, 0, "new_york");
			Refresh();
			ChallengerDataDisplay[] rows = Rows().OrderBy(r => r.ChallengeID).ToArray();
			Assert.Equal(new[] { declined.Id, accepted.Id }, rows.Select(r => r.ChallengeID));
			Assert.All(rows, r => Assert.Equal(("Rival", MultiplayerChallengeType.eTYPE_Incoming), (r.PlayerName, r.MPChallenge.GetChallengeType())));

			// Declined: the server is told, the rival gets the notice, the row goes.
			rows[0].OnClickRejectChallenge();
			BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
			Assert.Equal("declined", declined.Status);
			Assert.Contains("decline_match " + me.Id + " -> " + other.Id, s_server.Messages);
			Assert.False(rows[0].gameObject.activeSelf);
			BaseCanvas<PromptOverlay>.Instance.OnClickOkay();

			// Accepted against a score of 0: played, the result completes the challenge, a win is told and paid.
			rows[1].OnClickAcceptChallenge();
			Assert.Equal(GameMode.MPChallenger, Profile.GetGameMode());
			int iScore = PlayAndSend(3);
			Assert.True(iScore > 0);
			Assert.Equal(("completed", iScore), (accepted.Status, accepted.ToScore));
			Assert.Contains("lost " + me.Id + " -> " + other.Id, s_server.Messages);
			int iCoins = NonMonoManager<PlayerDataMngr>.Instance.Coins;
			BaseCanvas<PromptOverlay>.Instance.OnClickOkay();
			BaseCanvas<MPRewardsOverlay>.Instance.OnClickClaim();
			Assert.Equal(iCoins + 150, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
			BaseCanvas<PromptOverlay>.Instance.OnClickOkay();
			Boot.RunUntil(() => BaseCanvas<TitleOverlay>.Instance != null && GameLoopMngr.Instance.Loaded, 30f);
			Clean();
			Player.Exceptions.Clear();

			// The list no longer shows either; each is marked read on the player's side once, not at every refresh.
			BaseCanvas<TitleOverlay>.Instance.OnClickMultiplayer();
			Wait(2.5f);
			Refresh();
			Assert.Empty(Rows());
			Assert.True(declined.ToRead && accepted.ToRead);
			Assert.Equal(2, Count("/challenge/read.json"));
			Assert.Empty(Player.Exceptions);
		}
		finally { Done(); }
	}

	[Fact]
	public void RandomMatchesArePlayedAtThePlayersGameAndSentToOpponentsTheServerPicksAtRandom()
	{
		try
		{
			Serve();
			GameServer.User[] others = Enumerable.Range(10, 30).Select(i => s_server.AddUser("2000000000000" + i, "Stranger")).ToArray();
			GameServer.User me = ToMultiplayer();
			PlayerPrefs.SetInt("CurrentGame0", 9);	// the player is at game 10 of the first stadium
			// Played until two opponents are reached: each match has a 1 in 30 chance of the one before.
			for (int n = 1; s_server.Challenges.Select(c => c.To).Distinct().Count() < 2; n++)
			{
				Assert.True(n <= 4, "every random match went to the same opponent");
				if (n > 1) { BaseCanvas<TitleOverlay>.Instance.OnClickMultiplayer(); Wait(2.5f); }
				BaseCanvas<MultiplayerOverlay>.Instance.OnClickRandomMatch();
				Assert.True(BaseCanvas<RandomMatchOverlay>.Instance.IsOpen);
				BaseCanvas<RandomMatchOverlay>.Instance.OnClickStart();
				Assert.Equal((GameMode.MPRandom, 10), (Profile.GetGameMode(), NonMonoManager<GameMngr>.Instance.CurrentGamePerStage));
				int iScore = PlayAndSend(0);
				GameServer.Challenge sent = s_server.Challenges.Last();
				Assert.Equal((me.Id, iScore, "new_york"), (sent.From, sent.FromScore, sent.Context));
				Assert.Contains(others, o => o.Id == sent.To);
				BaseCanvas<PromptOverlay>.Instance.OnClickOkay();
				Boot.RunUntil(() => BaseCanvas<TitleOverlay>.Instance != null && GameLoopMngr.Instance.Loaded, 30f);
				Clean();
			}
		}
		finally { Done(); }
	}
}
