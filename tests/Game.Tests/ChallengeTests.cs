using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using challenge;
using Xunit;

public class ChallengeTests
{
	static Database Db { get { return Database.Instance(); } }
	static PlayerDataMngr Wallet { get { return NonMonoManager<PlayerDataMngr>.Instance; } }
	// A returning player (onboarding and the in-game tutorial done, which arms the start-up event overlay) boots to the title.
	static string ReturningPlayer()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		UserSettingsManager.Instance.IsOnboardingDone = true;
		UserSettingsManager.Instance.IsTutorialDone = true;
		PlayerPrefs.SetInt("OpenOnStartUpEventsOverlay", 0);
		SaveMngr.Instance.SaveUserSettings();
		Boot.ToTitle(dir);
		return dir;
	}

	// From the title to stadium 1, game 1, through the loadout, to the play button.
	static void ToGame()
	{
		BaseCanvas<TitleOverlay>.Instance.OnClickPlay();
		Player.RunSeconds(2f);
		UnityEngine.Object.FindObjectOfType<GameSelectMngr>().OnClickSelectBtn();
		Player.RunSeconds(1f);
		BaseCanvas<CardsAndBoostsOverlay>.Instance.OnClickNext();
		Run(() => BaseCanvas<PlayOverlay>.Instance != null && BaseCanvas<PlayOverlay>.Instance.IsOpen, 30);
		BaseCanvas<PlayOverlay>.Instance.OnClickPlay();
	}

	static void Run(Func<bool> p_done, float p_maxSeconds) { PlayGameTests.Run(p_done, p_maxSeconds); }

	// Nine pitches, all hit (with the swipe given, else Pitch's), then no extra pitch: the end-game challenge panel opens.
	static void PlayToTheEnd(Vector3? p_swipe = null)
	{
		for (int i = 0; i < 9; i++) PlayGameTests.Pitch(true, p_swipe);
		BaseCanvas<BuyMorePitchOverlay>.Instance.Skip();
		Run(() => BaseCanvas<AchievementsOverlay>.Instance.IsOpen, 5);
	}

	static int[] Ids() { return Db.GetCurrentProgress().Select(p => p.GetID()).ToArray(); }

	[Fact]
	public void AChallengeCompletedInPlayIsClaimedItsRewardCreditedANewOneRolledAndAllSurvivesAReboot()
	{
		string dir = ReturningPlayer();
		int[] before = Ids();
		ToGame();
		// Chopped down: short hits, so of the first challenges only the infield one finishes (not the 3000-ft total).
		PlayToTheEnd(new Vector3(1f, -2f));
		// The finished challenge popped up in play; the end-game panel lists it with its claim button, Next held back.
		AchievementsOverlay panel = BaseCanvas<AchievementsOverlay>.Instance;
		AchievementItem row = Assert.Single(panel.GetComponentsInChildren<AchievementItem>(true), r => r.IsCompleted);
		int slot = Boot.Field<int>(row, "m_index");
		Assert.Equal(1, PlayerPrefs.GetInt("ChallengeNotifDisplay" + slot));
		Button next = Boot.Field<GameObject>(panel, "m_objBtnNext").GetComponent<Button>();
		Assert.False(next.interactable);
		int id, cur, target, type, value; string desc;
		Db.GetCurrentChallengeData(slot, out id, out desc, out cur, out target, out type, out value);
		Assert.Equal(before[slot], id);
		Assert.Equal(target, cur);
		int coins = Wallet.Coins, bucks = Wallet.Bucks;

		// Claimed: the reward is credited and saved, the slot rolls a challenge that is neither active nor just done;
		// the row's clips end and Next is free.
		row.OnClickClaim();
		Assert.Equal(coins + (type == 0 ? value : 0), Wallet.Coins);
		Assert.Equal(bucks + (type == 1 ? value : 0), Wallet.Bucks);
		Assert.Equal(Wallet.Coins, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
		Assert.Equal(Wallet.Bucks, SaveMngr.Instance.GetCurrency(Currency.eBUCKS));
		int[] after = Ids();
		Assert.DoesNotContain(after[slot], before);
		Assert.Equal(before.Where((x, i) => i != slot), after.Where((x, i) => i != slot));
		Player.RunSeconds(2.5f);
		Assert.True(next.interactable);
		Assert.Equal(-1, PlayerPrefs.GetInt("ChallengeNotifDisplay" + slot));
		var progress = Db.GetCurrentProgress().Select(p => ((LevelChallengeProgress)p).GetProgress()[0].m_iCurValue).ToArray();
		Assert.Empty(Player.Exceptions);

		// The next start loads the same challenges, progress and rewards.
		int[] rewards = Enumerable.Range(0, 3).Select(i => { Db.GetCurrentChallengeData(i, out id, out desc, out cur, out target, out type, out value); return value * 2 + type; }).ToArray();
		Boot.ToTitle(dir);
		Assert.Equal(after, Ids());
		Assert.Equal(progress, Db.GetCurrentProgress().Select(p => ((LevelChallengeProgress)p).GetProgress()[0].m_iCurValue));
		Assert.Equal(rewards, Enumerable.Range(0, 3).Select(i => { Db.GetCurrentChallengeData(i, out id, out desc, out cur, out target, out type, out value); return value * 2 + type; }));
		Assert.Empty(Player.Exceptions);
	}

	static GameServer Online() { return GameServerTests.Online(); }
	static void Offline(GameServer p_server) { GameServerTests.Offline(p_server); }
	static void TitleIntroEnds() { GameServerTests.TitleIntroEnds(); }

	static bool Offered()
	{
		EventChallengeCanvas canvas = BaseCanvas<EventChallengeCanvas>.Instance;
		return Boot.Field<GameObject>(canvas, "m_objViewEventBtn").activeSelf || Boot.Field<GameObject>(canvas, "m_objTimerContainer").activeSelf;
	}

	[Fact]
	public void AWeeklyEventIsFetchedAtStartShownCountedDownCompletedInPlayAndPaidOnce()
	{
		GameServer server = Online();
		try
		{
			server.SetWeeklyEvent(7, (int)LevelChallengeData.TargetType.TT_HIT_ROW, 2, "Hit %d pitches in a row", 120, 3, DateTime.UtcNow.AddDays(2).AddHours(1));
			string dir = ReturningPlayer();
			TitleIntroEnds();
			// The start-up check runs before the fetched event is read, so the event fetched at one start opens at the next.
			Boot.ToTitle(dir);
			TitleIntroEnds();

			// The title's checks: the app version first, then the start-up events fetch the event and open its overlay.
			var asked = server.Requests.Select(r => r.Split(' ')[1]).ToList();
			Assert.True(asked.IndexOf("/application_version/get_ios_version.json") < asked.IndexOf("/event_challenge/retrieve.json"));
			EventChallengeOverlay overlay = BaseCanvas<EventChallengeOverlay>.Instance;
			Assert.True(overlay.IsOpen);
			Assert.Equal("Hit 2 pitches in a row", Boot.Field<Text>(overlay, "m_textDesc").text);
			Assert.Equal("0/2", Boot.Field<Text>(overlay, "m_textProgress").text);
			Assert.Equal("120", Boot.Field<Text>(overlay, "m_textCoinRewards").text);
			Assert.Equal("3", Boot.Field<Text>(overlay, "m_textBucksRewards").text);
			// Shown once, the title's button counts down to the end.
			EventChallengeCanvas canvas = BaseCanvas<EventChallengeCanvas>.Instance;
			Assert.True(Boot.Field<GameObject>(canvas, "m_objTimerContainer").activeSelf);
			Assert.Equal("02 DAYS", Boot.Field<Text>(canvas, "m_txtEventTimerValue").text + " " + Boot.Field<Text>(canvas, "m_txtEventTimerUnit").text);
			Assert.Equal("2 DAYS remaining", Boot.Field<Text>(overlay, "m_textRemainingTime").text);
			overlay.OnClickCloseButton();

			// Two hits in a row finish it in play (its pop-up shows); the end-game panel's Next pays it.
			ToGame();
			PlayToTheEnd();
			Assert.Equal(2, Db.GetWeeklyChallenge().iCurrentValue);
			Assert.Equal(1, PlayerPrefs.GetInt("ChallengeNotifDisplay3"));
			// The back button claims the finished level challenges, then goes on as Next: the event's reward comes first.
			int coins = Wallet.Coins, bucks = Wallet.Bucks, won = 0, id, cur, target, type, value; string desc;
			for (int i = 0; i < 3; i++)
				if (Db.GetCurrentChallengeData(i, out id, out desc, out cur, out target, out type, out value) && cur >= target) won += value * (type == 0 ? 1 : 1000);
			Assert.True(won > 0);
			Input.SetKeyDown(KeyCode.Escape);
			Run(() => BaseCanvas<EventRewardOverlay>.Instance.IsOpen, 3);
			Assert.Equal(coins + 120 + won % 1000, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
			Assert.Equal(bucks + 3 + won / 1000, SaveMngr.Instance.GetCurrency(Currency.eBUCKS));
			Assert.True(UserSettingsManager.Instance.IsEventDone);
			BaseCanvas<EventRewardOverlay>.Instance.OnClickNext();
			Assert.True(BaseCanvas<EndGameOverlay>.Instance.IsOpen);
			Assert.False(Db.CheckFinishedWeekly());
			Assert.Empty(Player.Exceptions);

			// Done: the next start gets the same event and offers it no more.
			Player.SendApplicationPause(true);
			Boot.ToTitle(dir);
			TitleIntroEnds();
			Assert.Equal(7, Db.GetWeeklyChallenge().iUniqueID);
			Assert.False(BaseCanvas<EventChallengeOverlay>.Instance.IsOpen);
			Assert.False(Offered());
			Assert.Empty(Player.Exceptions);
		}
		finally { Offline(server); }
	}

	[Fact]
	public void AnEventThatHasEndedIsNotOffered()
	{
		GameServer server = Online();
		try
		{
			server.SetWeeklyEvent(8, (int)LevelChallengeData.TargetType.TT_TRAVEL, 500, "Hit %d ft", 50, 0, DateTime.UtcNow.AddMinutes(-1));
			ReturningPlayer();
			TitleIntroEnds();
			Assert.Contains(server.Requests, r => r.StartsWith("GET /event_challenge/retrieve.json"));
			Assert.False(BaseCanvas<EventChallengeOverlay>.Instance.IsOpen);
			Assert.False(Offered());
			Assert.Equal(0, Db.GetWeeklyChallenge().iUniqueID);
			Assert.Empty(Player.Exceptions);
		}
		finally { Offline(server); }
	}
}
