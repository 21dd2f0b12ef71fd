using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	static GameServer s_server;
	static bool Idle() { return !BaseCanvas<LoadingOverlay>.Instance.IsOpen && !CYVERAServer.IsProcessBusy(); }
	static void Wait(float p_fSeconds) { float fEnd = Time.time + p_fSeconds; Boot.RunUntil(() => Time.time > fEnd && Idle(), 10f); }

	// The stand-in on a free port, the game booted to the idle title (its intro's animation event ends it), then logged in
	// with the title's Facebook button.
	static GameServer.User LoggedIn(string p_dir)
	{
		if (s_server == null) { Facebook.FB.Reset(); s_server = GameServer.Start(GameServer.FreePort()); }
		System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", s_server.Url);
		System.Environment.SetEnvironmentVariable("GAME_ACCOUNT_URL", s_server.AccountUrl);
		Boot.ToTitle(p_dir);
		var anim = (Animator)typeof(TitleOverlay).GetField("m_animPanelAnimator", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BaseCanvas<TitleOverlay>.Instance);
		anim.GetComponent<TitleAnimEventTrigger>();
		anim.gameObject.SendMessage("TitleLogoZoomInEnd");
		Wait(1.5f);
		if (!CYVERAServer.IsLogin) BaseCanvas<TitleOverlay>.Instance.OnClickFacebook();
		Boot.RunUntil(() => CYVERAServer.IsLogin && Idle(), 10f);
		Wait(0.5f);
		return s_server.FindUser(Facebook.FB.LocalUser.Id);
	}

	static void Done() { s_server.Stop(); s_server = null; GameServerTests.NoFixedAddress(); Facebook.FB.Reset(); }

	static int Count(string p_strPath) { return s_server.Requests.Count(r => r.Split(' ')[1] == p_strPath); }

	[Fact]
	public void LoginCreatesTheUserOnceRewardsOnceAndLogoutResetsProgress()
	{
		try
		{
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
			Assert.Empty(Player.Exceptions);
		}
		finally { Done(); }
	}
}
