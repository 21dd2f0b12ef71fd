using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The host's --debug tools, placed in the scene as the host places them, worked through their own handlers.
public class DebugToolsTests : IDisposable
{
	public DebugToolsTests() { GameScene.DebugTools = true; }
	public void Dispose() { GameScene.DebugTools = false; }

	static InGameEventListener Game { get { return BaseEventListener<InGameEventListener>.Instance; } }
	static DebugBall Dbg { get { return DebugBall.Instance; } }
	static string ToTitle()
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		return dir;
	}

	// A returning player at the title plays stadium 1, game 1 up to the first pitch's countdown.
	static void ToCountdown()
	{
		PlayGameTests.ToGame();
		BaseCanvas<PlayOverlay>.Instance.OnClickPlay();
		Boot.RunUntil(() => BaseCanvas<CountdownOverlay>.Instance.IsOpen, 15);
	}

	// A swipe up through the ball as it nears the plate.
	static void Swipe()
	{
		Transform ball = Ball.Instance.transform;
		Boot.RunUntil(() => ball.position.x < 6f, 5);
		Input.SetMouse(Camera.main.WorldToScreenPoint(ball.position + new Vector3(-1.5f, -1.5f)), true);
		Player.Step(1f / 60f);
		Input.SetMouse(Camera.main.WorldToScreenPoint(ball.position + new Vector3(1.5f, 1.5f)), true);
		Player.Step(1f / 60f);
		Input.SetMouse(Vector3.zero, false);
	}

	static Transform Panel(string p_path) { return Dbg.transform.Find("Ball Debug/" + p_path); }

	[Fact]
	public void DebugSettingsChangeCurrencyCardsBoostsProgressAndTutorialsAndReloadTheScreen()
	{
		ToTitle();
		DebugSettingsOverlay dbg = BaseCanvas<DebugSettingsOverlay>.Instance;
		PlayerDataMngr wallet = NonMonoManager<PlayerDataMngr>.Instance;
		int coins = wallet.Coins, bucks = wallet.Bucks;
		dbg.OnClickAddCoins();
		dbg.OnClickAddBucks();
		Assert.Equal(coins + 1000, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
		Assert.Equal(bucks + 1000, SaveMngr.Instance.GetCurrency(Currency.eBUCKS));

		dbg.OnClickUnlockCards(2);
		dbg.OnClickAddBoosts();
		for (int i = 1; i < 25; i++) Assert.Equal(4, card.Database.Instance().GetCard(i).NumCopiesOwned());
		for (int i = 1; i < 14; i++) Assert.Equal(5, (int)boost.Database.Instance().GetBoostInfo(i).m_uiNumOwned);

		// Every stadium and game unlocked, saved, and the title screen rebuilt with it.
		dbg.OnClickUnlockAllLevels();
		Assert.False(GameLoopMngr.Instance.Loaded);
		Boot.RunUntil(() => GameLoopMngr.Instance.Loaded && BaseCanvas<TitleOverlay>.Instance != null && BaseCanvas<TitleOverlay>.Instance.IsOpen, 30);
		Assert.True(SaveMngr.Instance.IsGameUnlock(6, 20));
		Assert.Equal(19, PlayerPrefs.GetInt("CurrentGame5"));
		Assert.Equal(coins + 1000, SaveMngr.Instance.GetCurrency(Currency.eCOINS));
		// Onboarding not done: the reload starts it over, and its card reset clears memory and save alike.
		Assert.Empty(card.Database.Instance().GetCards());
		Assert.Empty(SaveMngr.Instance.GetCards());

		dbg.OnClickResetProgress();
		Boot.RunUntil(() => GameLoopMngr.Instance.Loaded, 30);
		Assert.False(SaveMngr.Instance.GetCurrentStadiumData(2).bUnlock);

		// Tutorials: the in-game one forced done, the cards one reset; the rate prompt's count back to zero.
		dbg.OnClickDebugTutorial();
		dbg.OnForceCompleteInGameTuts();
		Assert.True(UserSettingsManager.Instance.IsTutorialDone);
		Assert.Equal(100, Profile.GetInGameTutorialCurrentPage());
		Assert.True(Boot.Field<GameObject>(dbg, "m_objMainPanel").activeSelf);
		dbg.OnResetCardsTuts();
		Boot.RunUntil(() => GameLoopMngr.Instance.Loaded, 30);
		Assert.False(UserSettingsManager.Instance.IsOnboardingDone);
		Profile.SetRated();
		Profile.SetRateTickCount(3);
		dbg.OnClickResetRate();
		Assert.False(Profile.HasRated());
		Assert.Equal(0, Profile.GetRateTickCount());
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void DebugBallThrowsTheChosenPitchAndAutoBatUsesTheSimulatedSwipe()
	{
		ToCountdown();
		// Paused, the debug switch shows; the pitch types' fourth toggle picks the curveball (it spins the other way).
		BaseCanvas<TopBarHud>.Instance.OnClickPause();
		Player.Step(1f / 60f);
		Toggle debug = Dbg.transform.Find("Toggle Debug Canvas/Toggle Debug").GetComponent<Toggle>();
		Assert.True(debug.gameObject.activeSelf);
		Panel("Batter Hit").GetComponent<Toggle>().isOn = true;
		debug.isOn = true;
		Panel("Pitch Types").GetComponentsInChildren<Toggle>()[(int)PitchType.Curveball].isOn = true;
		Assert.True(Panel("Swipe Simulator").gameObject.activeSelf);
		// The simulated swipe: straight up (normal, contact point, velocity).
		InputField[] fields = Panel("Swipe Simulator/Simulated Swipe Info").GetComponentsInChildren<InputField>();
		string[] values = { "0", "1", "0", "0", "0", "50" };
		for (int i = 0; i < 6; i++) fields[i].text = values[i];
		BaseCanvas<AchievementsOverlay>.Instance.OnClickResume();
		Player.Step(1f / 60f);
		Assert.False(debug.gameObject.activeSelf);

		Boot.RunUntil(() => Game.GetGameState() == GameState.PitchedBall && Ball.Instance.GetComponent<Renderer>().enabled, 5);
		Player.RunSeconds(0.35f);
		Assert.True(Ball.Instance.GetComponent<Rigidbody2D>().angularVelocity > 0f);

		// The diagonal swipe bats the ball straight up, as simulated; the real swipe is kept as the last one.
		Swipe();
		Assert.Equal(GameState.BattedBall, Game.GetGameState());
		Vector2 v = Ball.Instance.GetComponent<Rigidbody2D>().velocity;
		Assert.True(v.y > 10f && Mathf.Abs(v.x) < 0.01f, "velocity " + v);
		Panel("Batter Hit").GetComponent<Toggle>().isOn = false;
		Panel("Batter Hit").GetComponent<Toggle>().isOn = true;
		Assert.DoesNotContain("( 0.0 , 0.0 )", Panel("Swipe Simulator/Last Swipe Info/Values").GetComponent<Text>().text);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void DebugHitHoldsTheBattedBallAtTheCameraAndFlingsItOnRelease()
	{
		ToCountdown();
		Boot.RunUntil(() => Game.GetGameState() == GameState.PitchedBall && Ball.Instance.GetComponent<Renderer>().enabled, 5);
		Toggle toggle = Boot.Field<Toggle>(BaseCanvas<DebugHitCanvas>.Instance, "m_toggle");
		Assert.False(toggle.gameObject.activeSelf);
		Swipe();
		Assert.Equal(GameState.BattedBall, Game.GetGameState());
		Assert.True(toggle.gameObject.activeSelf);

		// Switched off, the ball is put where the camera is at each physics step (it goes on at its speed from there);
		// switched back on, it gets the down-right impulse.
		Rigidbody2D body = Ball.Instance.GetComponent<Rigidbody2D>();
		toggle.isOn = false;
		Assert.True(DebugHitCanvas.IsDebugEnabled() && body.isKinematic);
		Player.RunSeconds(0.2f);
		Vector3 cam = Camera.main.transform.position;
		Player.Step(Time.fixedDeltaTime);
		Assert.True(Vector2.Distance(new Vector2(cam.x, cam.y), body.position) <= body.velocity.magnitude * Time.fixedDeltaTime + 0.01f);
		Vector2 v = body.velocity;
		toggle.isOn = true;
		Assert.False(DebugHitCanvas.IsDebugEnabled() || body.isKinematic);
		Assert.Equal((v + new Vector2(1f, -1f).normalized * 50f / body.mass).ToString(), body.velocity.ToString());
		Boot.RunUntil(() => BaseCanvas<ContinueOverlay>.Instance.IsOpen, 30);
		Assert.False(toggle.gameObject.activeSelf);
		Assert.Empty(Player.Exceptions);
	}

	// Clicks an OnGUI button: the mouse pressed and released at a GUI point (y down from the top).
	static void Click(float p_x, float p_y)
	{
		Input.SetMouse(new Vector3(p_x, Screen.height - p_y), true);
		Player.Step(1f / 60f);
		Input.SetMouse(new Vector3(p_x, Screen.height - p_y), false);
		Player.Step(1f / 60f);
	}

	[Fact]
	public void TheDisplayToolsShowWhatTheyRead()
	{
		string dir = ToTitle();
		// A loading screen's show and hide, as start and stop (an unpaired LoadingOverlay.Close at the title flips them).
		Assert.Matches(@"^Load time \(seconds\): (\d+|\.\.\.)$", UnityEngine.Object.FindObjectOfType<LoadTimeDebug>().GetComponent<Text>().text);
		DebugHud hud = UnityEngine.Object.FindObjectOfType<DebugHud>();
		Transform build = hud.transform.Find("BuildDisplay");
		Assert.False(build.gameObject.activeSelf);
		Assert.Equal("Build " + Constants.BUNDLE_VERSION + " " + Constants.BUILD_VERSION_INT, build.GetComponent<Text>().text);

		// The stadium object test's buttons drive its "anim" child.
		Transform anim = UnityEngine.Object.FindObjectOfType<StadiumObjAnimTest>().transform.Find("anim");
		Click(60, 160);
		Assert.False(anim.gameObject.activeSelf);
		Click(60, 260);
		Assert.True(anim.gameObject.activeSelf);

		// Trigger counts are kept in the data folder and shown by the next run's overlay, a label to a line.
		DebugFlurryOverlay flurry = BaseCanvas<DebugFlurryOverlay>.Instance;
		flurry.UpdateTriggerCount("Play\nStadium 1");
		flurry.UpdateTriggerCount("Play\nStadium 1");
		flurry.UpdateTriggerCount("Shop");
		Boot.ToTitle(dir);
		BaseCanvas<DebugFlurryOverlay>.Instance.Open();
		Assert.Equal("Play :: Stadium 1 :\nShop :\n", Boot.Field<Text>(BaseCanvas<DebugFlurryOverlay>.Instance, "m_textTriggerLabel").text);
		Assert.Equal("2\n1\n", Boot.Field<Text>(BaseCanvas<DebugFlurryOverlay>.Instance, "m_textTriggerCount").text);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<TestUi>());
		Assert.Empty(Player.Exceptions);
	}
}
