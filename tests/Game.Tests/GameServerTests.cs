using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class GameServerTests
{
	// No test calls the addresses the code names: without a stand-in the game is pointed at a
	// loopback port nobody listens on.
	[ModuleInitializer]
	internal static void NoFixedAddress()
	{
		string dead = "http://127.0.0.1:" + GameServer.FreePort() + "/";
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", dead);
		Environment.SetEnvironmentVariable("GAME_ACCOUNT_URL", dead + "account");
	}

	// The stand-in on a free loopback port, the game pointed at it; Facebook signed out as on a new device.
	internal static GameServer Online()
	{
		Facebook.FB.Reset();
		GameServer server = GameServer.Start(GameServer.FreePort());
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Environment.SetEnvironmentVariable("GAME_ACCOUNT_URL", server.AccountUrl);
		return server;
	}

	internal static void Offline(GameServer p_server) { p_server.Stop(); NoFixedAddress(); Facebook.FB.Reset(); }

	// After the title intro, the idle title's checks (app version, weekly event, gifts or login) run
	// until the loading overlay closes.
	internal static void TitleIntroEnds()
	{
		Settle(1.5f);
	}

	// Runs at least the given game time, then until no loading overlay is up: replies that come late
	// would otherwise step into the next request chain.
	static void Settle(float p_fSeconds)
	{
		float fEnd = Time.time + p_fSeconds;
		Boot.RunUntil(() => Time.time > fEnd && !BaseCanvas<LoadingOverlay>.Instance.IsOpen, 10f);
	}

	static string Prompt() { var p = BaseCanvas<PromptOverlay>.Instance; return p.IsOpen ? Boot.Field<UnityEngine.UI.Text>(p, "m_txtTitle").text : null; }

	[Fact]
	public void BootOnlineDownloadsNewerDataAndChecksTheAppVersion()
	{
		GameServer server = Online();
		try
		{
			foreach (string[] set in GameServer.DataSets) server.SetData(set[0], "2.0");
			server.SetData("packs", "2.0", server.Data["packs"].Replace("\"coins\":500", "\"coins\":777"));
			server.SetData("stadiums", "2.0", server.Data["stadiums"].Replace("\"star_cost\":30", "\"star_cost\":33"));
			server.SetData("star_ratings", "2.0", server.Data["star_ratings"].Replace("[250,400,550]", "[260,400,550]"));
			server.SetData("swipe_settings", "2.0", "{\"power\":3.5}");
			server.AppVersion = "9.9";
			server.ForceUpdate = "yes";
			string dir = Boot.NewDataFolder();
			Boot.ToTitle(dir);
			TitleIntroEnds();

			Assert.Empty(Player.Exceptions);
			Assert.Equal(777, card.Database.Instance().GetPackInfo(0).m_price);
			Assert.Equal(33, SaveMngr.Instance.GetStadiumStarCost(1));
			Assert.Equal(260, StadiumDataMngr.Instance.GetScoreData(1, 1, StarType.eONE));
			Assert.Equal(3.5f, SaveMngr.Instance.GetSwipePower());
			var s = SaveMngr.Instance;
			Assert.All(new[] { s.GetPacksVersion(), s.GetBoostVersion(), s.GetLevelRewardVersion(), s.GetStarRatingVersion(),
				s.GetLocalChallengeVersion(), s.GetStadiumDataVersion(), s.GetSwipeDataVersion() }, v => Assert.Equal("2.0", v));
			Assert.Equal(6, Directory.GetFiles(Path.Combine(dir, "SaveData")).Count(f => !Path.GetFileName(f).StartsWith("index")));
			// The app version check ran and its answer (a forced update) reached AppVersionHandler.
			Assert.Contains(server.Requests, r => r.StartsWith("POST /application_version/get_ios_version.json"));
			Assert.Equal("Important Update", Prompt());

			// The next start finds newer data again while the rating reward's server is busy: that
			// request is no download step, so every data set still comes.
			foreach (string[] set in GameServer.DataSets) server.SetData(set[0], "3.0");
			server.SetData("swipe_settings", "3.0", "{\"power\":4.5}");
			server.Busy["/rating_reward/get_reward.json"] = 1;
			Boot.ToTitle(dir);
			TitleIntroEnds();
			Assert.Equal(0, server.Busy["/rating_reward/get_reward.json"]);
			Assert.Equal(4.5f, SaveMngr.Instance.GetSwipePower());
			Assert.Equal("3.0", SaveMngr.Instance.GetSwipeDataVersion());
		}
		finally { Offline(server); }
	}

	// Boots online to the idle title and logs in with Facebook from the title's button.
	static GameServer LoggedIn(string p_dir, GameServer p_server = null)
	{
		GameServer server = p_server ?? Online();
		Facebook.FB.Reset();
		Boot.ToTitle(p_dir);
		TitleIntroEnds();
		BaseCanvas<TitleOverlay>.Instance.OnClickFacebook();
		Boot.RunUntil(() => CYVERAServer.IsLogin && !BaseCanvas<LoadingOverlay>.Instance.IsOpen, 10f);
		return server;
	}

	[Fact]
	public void FacebookLoginCreatesTheUserKeepsTheTokenAndSendsIt()
	{
		GameServer server = LoggedIn(Boot.NewDataFolder());
		try
		{
			Assert.Empty(Player.Exceptions);
			GameServer.User user = Assert.Single(server.Users);
			Assert.Equal(Facebook.FB.LocalUser.Id, user.FacebookId);
			Assert.Equal(SaveMngr.Instance.GetUsername(), user.FirstName);
			Assert.Equal(user.Token, SaveMngr.Instance.ReefToken);
			Assert.Equal(user.Uuid, SaveMngr.Instance.ReefUUID);
			Assert.Contains("POST /user/create_user.json", server.Requests.Select(r => r.Split(' ')[0] + " " + r.Split(' ')[1]));
			// The sync after a manual login found no backup and uploaded, with the token.
			Assert.Equal(SaveMngr.Instance.GetCurrency(Currency.eCOINS), (int)user.Progress["currency"]["coins"]);

			// The account is then in use on another device. A fresh install logs in; the player first
			// declines to log that device off, then tries again and accepts.
			user.Device = "another device";
			Facebook.FB.Reset();
			Boot.ToTitle(Boot.NewDataFolder());
			TitleIntroEnds();
			BaseCanvas<TitleOverlay>.Instance.OnClickFacebook();
			Boot.RunUntil(() => BaseCanvas<ConfirmationOverlay>.Instance.IsOpen, 5f);
			BaseCanvas<ConfirmationOverlay>.Instance.OnClickNo();
			Boot.RunUntil(() => !BaseCanvas<ConfirmationOverlay>.Instance.IsOpen, 5f);
			Assert.False(CYVERAServer.IsLogin);
			BaseCanvas<TitleOverlay>.Instance.OnClickFacebook();
			Boot.RunUntil(() => BaseCanvas<ConfirmationOverlay>.Instance.IsOpen, 5f);
			BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
			Boot.RunUntil(() => CYVERAServer.IsLogin && !BaseCanvas<LoadingOverlay>.Instance.IsOpen, 10f);
			Assert.Equal(user.Token, SaveMngr.Instance.ReefToken);

			// A login whose progress check then fails (the server busy) does not stay half done.
			Facebook.FB.Reset();
			Boot.ToTitle(Boot.NewDataFolder());
			TitleIntroEnds();
			server.Busy["/user_data_version/check_progress.json"] = 1;
			BaseCanvas<TitleOverlay>.Instance.OnClickFacebook();
			Boot.RunUntil(() => server.Busy["/user_data_version/check_progress.json"] == 0 && !BaseCanvas<LoadingOverlay>.Instance.IsOpen, 10f);
			Player.RunSeconds(0.5f);
			Assert.False(CYVERAServer.IsLogin);
			Assert.False(Facebook.FB.IsLoggedIn);
		}
		finally { Offline(server); }
	}

	[Fact]
	public void CloudProgressGoesUpComesBackAndAConflictKeepsTheChosenSide()
	{
		// One device makes progress and logs in: the sync finds no backup and uploads it.
		string dir = Boot.NewDataFolder();
		GameServer server = Online();
		try
		{
			Boot.ToTitle(dir);
			UserSettingsManager.Instance.IsOnboardingDone = true;	// else the next boot's onboarding takes the cards back
			SaveMngr.Instance.SaveUserSettings();
			int iCoins = SaveMngr.Instance.GetCurrency(Currency.eCOINS) + 250;
			SaveMngr.Instance.AddCurrency(Currency.eCOINS, 250);
			card.Database.Instance().AddCard(5);
			boost.Database.Instance().AddAnotherCopy(2, 3);
			SaveMngr.Instance.SetStadium(1, 1, 900, 420, 3);
			SaveMngr.Instance.SetStadium(1, 2, 0, 0, 0);
			SaveMngr.Instance.SavePlayerData();
			SaveMngr.Instance.SaveProgress();
			LoggedIn(dir, server);
			var up = server.Users[0].Progress;
			Assert.Equal(iCoins, (int)up["currency"]["coins"]);
			Assert.Contains(up["card"].AsArray(), i => (string)i["item_id"] == "5" && (string)i["quantity"] == "1");
			Assert.Contains(up["booster"].AsArray(), i => (string)i["item_id"] == "2" && (string)i["quantity"] != "0");
			Assert.Equal("900,0", (string)up["progress"][0]["score_per_game"]);
			Assert.Equal(4, up["settings"].AsArray().Count);

			// A fresh install logs in to the same account: the progress differs, the player goes on
			// to the conflict overlay and keeps the server's side.
			LoggedIn(Boot.NewDataFolder(), server);
			Boot.RunUntil(() => BaseCanvas<ConfirmationOverlay>.Instance.IsOpen, 5f);
			BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
			Player.RunSeconds(0.5f);
			Assert.True(BaseCanvas<CloudConflictOverlay>.Instance.IsOpen);
			Boot.Field<SelectDataItem>(BaseCanvas<CloudConflictOverlay>.Instance, "m_dataItemServer").OnClickUse();
			Player.RunSeconds(0.5f);
			// The restore reloads the screen.
			Boot.RunUntil(() => GameLoopMngr.Instance.Loaded && BaseCanvas<CloudOverlay>.Instance != null, 10f);
			Settle(2.5f);
			Assert.Equal(iCoins, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
			Assert.NotNull(card.Database.Instance().GetCard(5));
			Assert.Equal(900, SaveMngr.Instance.GetSpecificGameData(1, 1).iScore);
			Assert.Equal(2, SaveMngr.Instance.GetCurrentStadiumData(1).iGame);

			// Local progress moves on; a backup from the cloud screen conflicts and keeps the local side.
			NonMonoManager<PlayerDataMngr>.Instance.AddPlayerCoins(40);
			BaseCanvas<SettingsOverlay>.Instance.OnClickSync();
			BaseCanvas<CloudOverlay>.Instance.UploadToCloud();
			Boot.RunUntil(() => BaseCanvas<CloudConflictOverlay>.Instance.IsOpen, 5f);
			Boot.Field<SelectDataItem>(BaseCanvas<CloudConflictOverlay>.Instance, "m_dataItemLocal").OnClickUse();
			Player.RunSeconds(0.5f);
			Boot.RunUntil(() => !BaseCanvas<LoadingOverlay>.Instance.IsOpen, 10f);
			Assert.Equal(iCoins + 40, (int)server.Users[0].Progress["currency"]["coins"]);
			Assert.Equal(iCoins + 40, NonMonoManager<PlayerDataMngr>.Instance.Coins);
			Assert.Empty(Player.Exceptions);
		}
		finally { Offline(server); }
	}

	[Fact]
	public void GiftsAreListedAndEachClaimGrantsItAndTellsTheServer()
	{
		string dir = Boot.NewDataFolder();
		GameServer server = LoggedIn(dir);
		try
		{
			var ids = server.AddGiftBundle("Welcome back", "Thanks for playing", (0, 1, "300"), (1, 1, "7"), (2, 2, "3"), (3, 1, "0")).Gifts.Select(g => g.Id).ToList();
			// The next start logs in again by itself (Facebook still signed in) and fetches the gifts.
			Boot.ToTitle(dir);
			TitleIntroEnds();
			Boot.RunUntil(() => GiftManager.Instance.Bundles.Count == 1, 5f);
			int iCoins = NonMonoManager<PlayerDataMngr>.Instance.Coins, iBucks = NonMonoManager<PlayerDataMngr>.Instance.Bucks;
			int iCards = SaveMngr.Instance.GetCards().Values.Sum();
			Boot.Field<GiftCheck>(BaseCanvas<TopBarHud>.Instance, "m_btnGift").OnClickGift();
			GiftOverlay overlay = BaseCanvas<GiftOverlay>.Instance;
			Assert.Equal("Welcome back", Boot.Field<UnityEngine.UI.Text>(overlay, "m_textTitle").text);

			var items = new[] { Boot.Field<GiftItem>(overlay, "m_giftCoin"), Boot.Field<GiftItem>(overlay, "m_giftBuck") }
				.Concat(Boot.Field<System.Collections.Generic.List<GiftItem>>(overlay, "m_listGiftBooster")).Concat(Boot.Field<System.Collections.Generic.List<GiftItem>>(overlay, "m_listGiftCardpack")).ToList();
			Assert.Equal(4, items.Count(i => i.State == GiftItem.GiftState.Active));
			foreach (GiftItem item in items)
			{
				item.OnClickClaim();
				Boot.RunUntil(() => item.State == GiftItem.GiftState.Claimed, 5f);
				if (item.Type != GiftType.Pack) BaseCanvas<PromptOverlay>.Instance.OnClickOkay();
			}
			Assert.Equal(iCoins + 300, NonMonoManager<PlayerDataMngr>.Instance.Coins);
			Assert.Equal(iBucks + 7, NonMonoManager<PlayerDataMngr>.Instance.Bucks);
			Assert.Equal(2, SaveMngr.Instance.GetBoosters()[3]);
			Assert.True(SaveMngr.Instance.GetCards().Values.Sum() > iCards);
			Assert.Equal(ids, server.ClaimedGifts);
			Assert.Empty(server.Gifts);
			Assert.Empty(Player.Exceptions);
		}
		finally { Offline(server); }
	}

	[Fact]
	public void AccountLoginAndRegisterReachTheServiceAndEmptyFieldsAreRefused()
	{
		GameServer server = Online();
		try
		{
			Boot.ToTitle(Boot.NewDataFolder());
			TitleIntroEnds();
			BaseCanvas<TitleOverlay>.Instance.OnClickCYVERA();
			CYVERALoginOverlay overlay = BaseCanvas<CYVERALoginOverlay>.Instance;
			Assert.True(overlay.IsOpen);
			var email = Boot.Field<UnityEngine.UI.Text>(overlay, "m_txtUsername");
			var password = Boot.Field<UnityEngine.UI.InputField>(overlay, "m_txtPassword");
			string Answer(System.Action p_action)
			{
				p_action();
				Boot.RunUntil(() => !BaseCanvas<LoadingOverlay>.Instance.IsOpen, 5f);
				string message = Boot.Field<UnityEngine.UI.Text>(BaseCanvas<PromptOverlay>.Instance, "m_txtMessage").text;
				BaseCanvas<PromptOverlay>.Instance.Close();
				return message;
			}

			int iSent = server.Requests.Count;
			email.text = "";
			password.text = "secret";
			Assert.Equal("E-mail address field must not be empty.", Answer(overlay.Register));
			email.text = "player@example.com";
			password.text = "";
			Assert.Equal("Password field must not be empty.", Answer(overlay.Login));
			Assert.Equal(iSent, server.Requests.Count);

			password.text = "secret";
			Assert.StartsWith("You've successfully registered", Answer(overlay.Register));
			Assert.Equal("secret", server.Accounts["player@example.com"]);
			Assert.Equal("player@example.com", UserSettingsManager.Instance.CYVERAEmail);
			password.text = "wrong";
			Assert.StartsWith("Incorrect e-mail/password", Answer(overlay.Login));
			password.text = "secret";
			Assert.StartsWith("You've successfully signed-in", Answer(overlay.Login));
			Assert.Contains(server.Requests, r => r.Contains("<ns:identityPoint_identify_request><ns:identification type=\"email-password\"><ns:email><ns:address>player@example.com</ns:address>"));
			Assert.Empty(Player.Exceptions);
		}
		finally { Offline(server); }
	}
}
