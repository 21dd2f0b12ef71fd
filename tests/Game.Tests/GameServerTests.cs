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

	// The stand-in on a free loopback port, the game pointed at it.
	static GameServer Online()
	{
		GameServer server = GameServer.Start(GameServer.FreePort());
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Environment.SetEnvironmentVariable("GAME_ACCOUNT_URL", server.AccountUrl);
		return server;
	}

	static void Offline(GameServer p_server) { p_server.Stop(); NoFixedAddress(); }

	// The title intro's animation event, on the panel the clip animates; then the idle title's
	// checks (app version, weekly event, gifts or login) run until the loading overlay closes.
	static void TitleIntroEnds()
	{
		var anim = (Animator)typeof(TitleOverlay).GetField("m_animPanelAnimator", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BaseCanvas<TitleOverlay>.Instance);
		anim.GetComponent<TitleAnimEventTrigger>();
		anim.gameObject.SendMessage("TitleLogoZoomInEnd");
		Player.RunSeconds(1f);
		Boot.RunUntil(() => !BaseCanvas<LoadingOverlay>.Instance.IsOpen, 10f);
	}

	static T Field<T>(object p_obj, string p_strName) { return (T)p_obj.GetType().GetField(p_strName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p_obj); }

	static string Prompt() { var p = BaseCanvas<PromptOverlay>.Instance; return p.IsOpen ? Field<UnityEngine.UI.Text>(p, "m_txtTitle").text : null; }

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
		}
		finally { Offline(server); }
	}
}
