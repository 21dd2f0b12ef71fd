/*
 * Xunit tests that drive the game from the title screen through Boot, Player and the overlay
 * singletons. They cover Play Games sign-in and the per-stadium leaderboard, the settings screen
 * and rolling credits, the rate prompt and its coin reward, quitting from the title with Escape,
 * and the reminder notifications scheduled on pause and quit. Each test boots into a fresh data
 * folder with Boot.ToTitle and ends by asserting that Player.Exceptions stayed empty. UI state is
 * read by field name through Boot.Field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServicesTests
{
	[Fact]
	public void SignInAndAReportedScoreComesBackOnTheLeaderboardPagedByStadium()
	{
		// PlayGamesPlatform keeps its scores and player names in static members, so it is reset
		// before booting; the title is then expected to sign in by itself.
		PlayGamesPlatform.Reset();
		Boot.ToTitle(Boot.NewDataFolder());
		var title = BaseCanvas<TitleOverlay>.Instance;
		Assert.True(GameServiceHelper.IsAuthenticated());
		// While signed in, the Play Games button asks for confirmation and Yes signs out; opening
		// achievements afterwards signs in again.
		title.OnClickGPlayGames();
		BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
		Assert.False(GameServiceHelper.IsAuthenticated());
		title.OnClickAchievements();
		Assert.True(GameServiceHelper.IsAuthenticated());
		// The end of a game saves the stadium's best score and reports it (GameMngr).
		SaveMngr.Instance.SetStadium(1, 1, 12345, 300, 2);
		NonMonoManager<GameMngr>.Instance.ReportAchievementAndLeaderboard();
		// Scores are keyed by leaderboard id, then player id: the rival's 20000 tops the reported
		// 12345 on the first board and is the only score on the second.
		PlayGamesPlatform.Scores["LEADERBOARD_ID_01"]["rival"] = 20000;
		PlayGamesPlatform.Scores["LEADERBOARD_ID_02"] = new Dictionary<string, long> { { "rival", 500 } };
		PlayGamesPlatform.PlayerNames["rival"] = "Rival";

		title.OnClickLeaderboards();
		var lb = BaseCanvas<LeaderboardOverlay>.Instance;
		Assert.True(lb.IsOpen);
		lb.OnClickWorld();
		Player.Run(3);
		// The rows list is kept and read again after the stadium changes, so the same row objects
		// are expected to show the second board.
		var rows = Boot.Field<List<LbRankItem>>(lb, "m_listRank");
		Assert.Equal("Rival", Boot.Field<Text>(rows[0], "m_txtName").text);
		Assert.Equal("12,345", Boot.Field<Text>(rows[1], "m_txtScore").text);
		// With 20000 ahead of 12345, the local row shows rank 2.
		Assert.Equal("2", Boot.Field<Text>(Boot.Field<LbRankItem>(lb, "m_rankLocal"), "m_txtRank").text);
		Assert.False(BaseCanvas<LoadingOverlay>.Instance.IsOpen);

		lb.OnClickRight();
		Assert.Equal(Constants.STADIUM_NAME[1], Boot.Field<Text>(lb, "m_txtStadiumName").text);
		lb.OnClickWorld();
		Player.Run(3);
		Assert.Equal("500", Boot.Field<Text>(rows[0], "m_txtScore").text);
		// The second board has one score, so the second row stays blank, and the local player,
		// with nothing saved for that stadium, shows NOT PLAYED.
		Assert.Equal("", Boot.Field<Text>(rows[1], "m_txtScore").text);
		Assert.Equal("NOT PLAYED", Boot.Field<Text>(Boot.Field<LbRankItem>(lb, "m_rankLocal"), "m_txtScore").text);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void SettingsOpenFromTheTopBarAndShowTheCreditsFile()
	{
		Boot.ToTitle(Boot.NewDataFolder());
		BaseCanvas<TopBarHud>.Instance.OnClickSettings();
		var settings = BaseCanvas<SettingsOverlay>.Instance;
		Assert.True(settings.IsOpen);
		Assert.Equal("Not logged in", Boot.Field<Text>(settings, "m_txtAccount").text);
		settings.OnClickCredits();
		var credits = BaseCanvas<CreditsOverlay>.Instance;
		Assert.True(credits.IsOpen);
		string text = Boot.Field<GameObject>(credits, "m_goTxtCredits").GetComponent<Text>().text;
		Assert.StartsWith("<b><size=60><color=#8B6ACB>Programming</color></size></b>\nThe development team\n", text);
		// The credits roll.
		ScrollRect scroll = Boot.Field<GameObject>(credits, "m_goScrollRect").GetComponent<ScrollRect>();
		float at = scroll.verticalNormalizedPosition;
		Player.RunSeconds(1f);
		Assert.NotEqual(at, scroll.verticalNormalizedPosition);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void TheRatePromptOnTheFifthWinSetsTheRatedFlagAndPaysTheReward()
	{
		Boot.ToTitle(Boot.NewDataFolder());
		BaseEventListener<MainMenuEventListener>.Instance.PlayBall();
		Boot.RunUntil(() => BaseCanvas<EndGameOverlay>.Instance != null && GameLoopMngr.Instance.Loaded, 30f);
		// The server's reply to the rating reward request (sent with the data version check).
		CYVERAResponseListener.AddResponse("{\"coins\":150}", "download_rating_reward", 200, true);
		Player.Run(1);
		int iCoins = NonMonoManager<PlayerDataMngr>.Instance.Coins;

		var end = BaseCanvas<EndGameOverlay>.Instance;
		// The prompt is counted across calls: four calls leave it closed and only the fifth, two
		// seconds later, opens it.
		for (int i = 0; i < 4; i++) end.ShowRateThisApp();
		Player.RunSeconds(2f);
		Assert.False(BaseCanvas<RateOverlay>.Instance.IsOpen);
		end.ShowRateThisApp();
		Player.RunSeconds(2f);
		var rate = BaseCanvas<RateOverlay>.Instance;
		Assert.True(rate.IsOpen);
		rate.OnClickRate();
		Assert.True(Profile.HasRated());
		Assert.Equal(Constants.APP_STORE_URL, Player.LastOpenedURL);
		// Rating opens the store URL, sets the rated flag and adds the 150 coins from the queued
		// reply.
		Assert.Equal(iCoins + 150, NonMonoManager<PlayerDataMngr>.Instance.Coins);
		Assert.True(Boot.Field<GameObject>(end, "m_btnNext").activeSelf);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void BackOnTheIdleTitleQuitsAfterTheConfirmation()
	{
		// Notifications is static and other tests schedule into it, so it is emptied before the
		// count checked after quitting.
		AndroidLocalNotification.Notifications.Clear();
		// Boot.ToTitle waits for the title logo clip's end event, which makes the title idle.
		Boot.ToTitle(Boot.NewDataFolder());
		Input.SetKeyDown(KeyCode.Escape);
		Player.Run(1);
		var confirm = BaseCanvas<ConfirmationOverlay>.Instance;
		Assert.True(confirm.IsOpen);
		Assert.False(Player.QuitRequested);
		confirm.OnClickYes();
		Assert.True(Player.QuitRequested);
		// Confirming the quit schedules three reminders.
		Assert.Equal(3, AndroidLocalNotification.Notifications.Count);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void PausingTheAppSchedulesTheRemindersAndResumingCancelsThem()
	{
		// Reminders left by the last session's quit are cancelled when the game starts.
		AndroidLocalNotification.SendNotification(2, 1, "", "", new Color32());
		Boot.ToTitle(Boot.NewDataFolder());
		Assert.Empty(AndroidLocalNotification.Notifications);
		Player.SendApplicationPause(true);
		// Delays are in seconds, 86400 per day, giving reminders at 3, 6 and 9 days (259200,
		// 518400, 777600), compared in notification id order.
		Assert.Equal(new long[] { 3 * 86400, 6 * 86400, 9 * 86400 }, AndroidLocalNotification.Notifications.OrderBy(n => n.Key).Select(n => n.Value.Delay));
		Player.SendApplicationPause(false);
		Assert.Empty(AndroidLocalNotification.Notifications);
		Assert.Empty(Player.Exceptions);
	}
}
