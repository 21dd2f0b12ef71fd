using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;
using UnityEngine;
using Xunit;

public class PlayGameTests
{
	static InGameEventListener Game { get { return BaseEventListener<InGameEventListener>.Instance; } }
	static GameMngr Mngr { get { return NonMonoManager<GameMngr>.Instance; } }
	static PlayerDataMngr Wallet { get { return NonMonoManager<PlayerDataMngr>.Instance; } }

	// A returning player (onboarding done) at the title picks stadium 1, game 1 and plays ball, as the selection screen does.
	internal static void ToGame(bool p_bTutorialDone = true)
	{
		string dir = Boot.NewDataFolder();
		Boot.ToTitle(dir);
		UserSettingsManager.Instance.IsOnboardingDone = true;
		UserSettingsManager.Instance.IsTutorialDone = p_bTutorialDone;
		SaveMngr.Instance.SaveUserSettings();
		Boot.ToTitle(dir);
		BaseCanvas<TitleOverlay>.Instance.OnClickPlay();
		Player.RunSeconds(2f);
		Object.FindObjectOfType<GameSelectMngr>().OnClickSelectBtn();
		Player.RunSeconds(1f);
		BaseCanvas<CardsAndBoostsOverlay>.Instance.OnClickNext();
		s_pages.Clear();
		Run(() => BaseCanvas<PlayOverlay>.Instance != null && BaseCanvas<PlayOverlay>.Instance.IsOpen, 30);
	}

	// Tutorial pages seen (a first game shows them and waits, time stopped, for Next on each).
	static List<int> s_pages = new List<int>();

	// Steps frames (no server here, so no waiting on replies) until p_done, tapping Next on each tutorial page.
	internal static void Run(System.Func<bool> p_done, float p_maxSeconds)
	{
		for (float t = 0; !p_done(); t += 1f / 60f)
		{
			Assert.True(t < p_maxSeconds, "condition not met in time");
			TutorialOverlay tut = BaseCanvas<TutorialOverlay>.Instance;
			if (tut != null && tut.IsOpen && Time.timeScale == 0f) { s_pages.Add(Profile.GetInGameTutorialCurrentPage()); tut.OnClickNext(); }
			Player.Step(1f / 60f);
		}
	}

	// One pitch: the countdown clip plays, then a swipe up through the ball as it nears the plate (or one well
	// below it: a strike), the tally and a tap to go on. p_swipe is how far the finger goes in its one frame (default
	// (3, 3): a full swing up at 45°). Returns the inning's distance in feet as the pitch ended.
	internal static int Pitch(bool p_bHit, Vector3? p_swipe = null)
	{
		Vector3 swipe = p_swipe ?? new Vector3(3f, 3f);
		Run(() => BaseCanvas<CountdownOverlay>.Instance.IsOpen, 15);
		Transform ball = Ball.Instance.transform;
		Run(() => Game.GetGameState() == GameState.PitchedBall && Ball.Instance.GetComponent<Renderer>().enabled && ball.position.x < 6f, 8);
		Vector3 at = ball.position + (p_bHit ? Vector3.zero : new Vector3(0f, -3f));
		Input.SetMouse(Camera.main.WorldToScreenPoint(at - swipe / 2f), true);
		Player.Step(1f / 60f);
		Input.SetMouse(Camera.main.WorldToScreenPoint(at + swipe / 2f), true);
		Player.Step(1f / 60f);
		Input.SetMouse(Vector3.zero, false);
		Run(() => BaseCanvas<ContinueOverlay>.Instance.IsOpen, 30);
		Assert.Equal(p_bHit ? GameState.BattedBall : GameState.PitchedBall, Game.GetPrevGameState());
		int feet = Ball.Instance.MaxInningTravel;
		Run(() => Time.timeScale > 0f, 5);
		BaseCanvas<ContinueOverlay>.Instance.OnClickContinue();
		Run(() => !BaseCanvas<ContinueOverlay>.Instance.IsOpen, 5);
		return feet;
	}

	// Nine pitches, hitting every p_iHitEvery-th from the first (0: none).
	static int PlayNine(int p_iHitEvery)
	{
		// Each inning's score as it stands when the inning ends (StandbyContinue).
		int total = 0;
		InGameEventListener.UpdateGameScreenDelegate tally = s => { if (s == (int)GameState.StandbyContinue) total += NonMonoManager<ScoreMngr>.Instance.TotalScorePerInning(); };
		InGameEventListener.updateGameState += tally;
		BaseCanvas<PlayOverlay>.Instance.OnClickPlay();
		for (int i = 0; i < 9; i++) Pitch(p_iHitEvery > 0 && i % p_iHitEvery == 0);
		InGameEventListener.updateGameState -= tally;
		Assert.True(BaseCanvas<BuyMorePitchOverlay>.Instance.IsOpen);
		return total;
	}

	[Fact]
	public void AWholeGameIsScoredStarredSavedAndRewarded()
	{
		ToGame();
		int total = PlayNine(3);
		Assert.True(total > 0);
		Assert.Equal(total, NonMonoManager<ScoreMngr>.Instance.TotalScore());
		int coins = Wallet.Coins;
		BaseCanvas<BuyMorePitchOverlay>.Instance.Skip();
		Player.RunSeconds(1f);

		// Stars against the stadium's star scores; the game saved as played, the next one unlocked.
		int stars = 0;
		foreach (StarType s in new[] { StarType.eONE, StarType.eDEFAULT, StarType.eTHREE })
			if (total >= StadiumDataMngr.Instance.GetScoreData(1, 1, s)) stars++;
		Assert.Equal(EndGameType.EGT_NEXT_GAME, Mngr.endGame);
		SavedStadiumData saved = SaveMngr.Instance.GetSpecificGameData(1, 1);
		Assert.Equal(stars, saved.iStars);
		Assert.Equal(stars, Boot.Field<GameObject[]>(BaseCanvas<StarMeterCanvas>.Instance, "m_listStars").Count(s => s.activeSelf));
		Assert.Equal(total, saved.iScore);
		Assert.True(SaveMngr.Instance.IsGameUnlock(1, 2));
		Assert.True(BaseCanvas<AchievementsOverlay>.Instance.IsOpen);

		BaseCanvas<AchievementsOverlay>.Instance.OnClickNext();
		Player.RunSeconds(2f);
		BaseCanvas<EndGameOverlay>.Instance.OnClickNext();
		Player.RunSeconds(3f);
		Assert.True(BaseCanvas<EndGameRewardOverlay>.Instance.IsOpen);
		int reward = 0;
		LevelRewardDataPerStadium r;
		for (int i = 1; i <= stars; i++) if (LevelRewardMngr.Instance.GetRewardData(1, 1, i, out r)) reward += r.iCoin;
		Assert.True(reward > 0);
		Assert.Equal(coins + reward, Wallet.Coins);
		Assert.Equal(coins + reward, SaveMngr.Instance.GetCurrency(Currency.eCOINS));

		if (AdsSubOverlay.Instance.IsOpen) AdsSubOverlay.Instance.OnClickSkip();
		BaseCanvas<EndGameRewardOverlay>.Instance.OnClickNext();
		Run(() => BaseCanvas<PlayOverlay>.Instance.IsOpen, 10);
		Assert.Equal(2, Mngr.CurrentGamePerStage);
		Assert.Equal(0, NonMonoManager<ScoreMngr>.Instance.TotalScore());
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void AnExtraPitchCostsItsBucksWithTooFewTheShopIsOfferedAndSkippingShortOfTheTargetLoses()
	{
		ToGame();
		PlayNine(0);
		BuyMorePitchOverlay buy = BaseCanvas<BuyMorePitchOverlay>.Instance;
		Assert.Equal(1, Mngr.ExtraPitchPrice);

		// No bucks: the shop is offered, and a yes opens it (the store itself may then report it can't be reached).
		Assert.Equal(0, Wallet.Bucks);
		buy.BuyExtraPitch();
		ConfirmationOverlay offer = BaseCanvas<ConfirmationOverlay>.Instance;
		Assert.True(offer.IsOpen);
		Assert.Equal("Not Enough MLBucks", ((Text)typeof(ConfirmationOverlay).GetField("m_txtTitle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(offer)).text);
		offer.OnClickYes();
		Assert.True(BaseCanvas<ShopOverlay>.Instance.gameObject.activeSelf);
		Player.RunSeconds(0.5f);
		Assert.True(buy.IsOpen);
		Assert.Equal(9, Mngr.CurrentPitch);
		if (BaseCanvas<ShopOverlay>.Instance.IsOpen) BaseCanvas<ShopOverlay>.Instance.OnClickBack();
		if (BaseCanvas<PromptOverlay>.Instance.IsOpen) BaseCanvas<PromptOverlay>.Instance.OnClickOkay();

		// With bucks, one buys one more pitch; the next offer costs double.
		Wallet.AddPlayerBucks(5);
		buy.BuyExtraPitch();
		Assert.Equal(4, Wallet.Bucks);
		Assert.False(buy.IsOpen);
		Assert.Equal(8, Mngr.CurrentPitch);
		Pitch(false);
		Assert.Equal(9, Mngr.CurrentPitch);
		Assert.True(buy.IsOpen);
		Assert.Equal(2, Mngr.ExtraPitchPrice);

		// Skipping ends the game; short of the target it is lost: no stars, the next game stays locked, no level reward,
		// and Retry goes back through the loadout to a fresh game.
		buy.Skip();
		Player.RunSeconds(0.5f);
		Assert.Equal(EndGameType.EGT_LOSE_GAME, Mngr.endGame);
		Assert.Equal(0, SaveMngr.Instance.GetSpecificGameData(1, 1).iStars);
		Assert.False(SaveMngr.Instance.IsGameUnlock(1, 2));
		int coins = Wallet.Coins;
		BaseCanvas<AchievementsOverlay>.Instance.OnClickNext();
		Player.RunSeconds(2f);
		BaseCanvas<EndGameOverlay>.Instance.OnClickNext();
		Player.RunSeconds(3f);
		Assert.Equal(coins, Wallet.Coins);
		Assert.Equal(4, SaveMngr.Instance.GetCurrency(Currency.eBUCKS));
		BaseCanvas<EndGameRewardOverlay>.Instance.OnClickRetry();
		Assert.True(BaseCanvas<CardsAndBoostsOverlay>.Instance.IsOpen);
		BaseCanvas<CardsAndBoostsOverlay>.Instance.OnClickNext();
		Run(() => BaseCanvas<PlayOverlay>.Instance.IsOpen, 10);
		Assert.Equal(1, Mngr.CurrentGamePerStage);
		Assert.Equal(0, Mngr.CurrentPitch);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void PauseStopsTimeResumeRestartsItAndQuitConsumesTheBoost()
	{
		ToGame();
		int boostNo = boost.Database.Instance().GetAllBoostInfo().Keys.First();
		boost.Database.Instance().AddAnotherCopy(boostNo, 2);
		boost.Database.Instance().EquipBoost(boostNo);
		BaseCanvas<PlayOverlay>.Instance.OnClickPlay();
		Run(() => BaseCanvas<CountdownOverlay>.Instance.IsOpen, 15);
		Run(() => Ball.Instance.GetComponent<Renderer>().enabled, 5);
		Player.RunSeconds(0.1f);

		// Pause: time stops, the ball hangs where it is, the pause panel is up with its sliders.
		BaseCanvas<TopBarHud>.Instance.OnClickPause();
		Vector3 at = Ball.Instance.transform.position;
		Player.RunSeconds(1f);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(GameState.Paused, Game.GetGameState());
		Assert.Equal(at, Ball.Instance.transform.position);
		AchievementsOverlay pause = BaseCanvas<AchievementsOverlay>.Instance;
		Assert.True(pause.IsOpen);
		Slider sfx = (Slider)typeof(AchievementsOverlay).GetField("m_sliderSfx", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pause);
		sfx.value = 0.25f;
		pause.OnSliderSfx(0.25f);
		Assert.Equal(0.25f, MonoManager<SfxMngr>.Instance.GetVolume());

		// Resume: the pitch goes on.
		pause.OnClickResume();
		Player.RunSeconds(0.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameState.PitchedBall, Game.GetGameState());
		Assert.NotEqual(at, Ball.Instance.transform.position);

		// Once the panel has closed, the device's back key: one press pauses, the next resumes.
		Player.RunSeconds(0.1f);
		Input.SetKeyDown(KeyCode.Escape);
		Player.Step(1f / 60f);
		Assert.Equal(GameState.Paused, Game.GetGameState());
		Input.SetKeyDown(KeyCode.Escape);
		Player.Step(1f / 60f);
		Assert.Equal(GameState.PitchedBall, Game.GetGameState());

		// Quit: confirmed, the equipped boost is used up and the game goes back to stadium selection.
		BaseCanvas<TopBarHud>.Instance.OnClickPause();
		pause.OnClickQuit();
		BaseCanvas<ConfirmationOverlay>.Instance.OnClickYes();
		Run(() => BaseCanvas<StadiumSelectOverlay>.Instance != null && BaseCanvas<StadiumSelectOverlay>.Instance.IsOpen, 30);
		Assert.Equal(1, (int)boost.Database.Instance().GetBoostInfo(boostNo).m_uiNumOwned);
		Assert.Null(BaseEventListener<InGameEventListener>.Instance);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void AFirstGameShowsTheTutorialPagesAndMarksThemDone()
	{
		ToGame(false);
		PlayNine(9);
		BaseCanvas<BuyMorePitchOverlay>.Instance.Skip();
		Run(() => s_pages.Contains(9), 5);

		// Pages 1-2 on arrival, 3 and 4-5 as the camera pans out, 7-8 after the first hit (6 is the miss page), 9 at the end.
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 7, 8, 9 }, s_pages);
		Assert.Equal(10, Profile.GetInGameTutorialCurrentPage());
		Assert.True(UserSettingsManager.Instance.IsTutorialDone);
		Assert.Empty(Player.Exceptions);
	}

	[Fact]
	public void DistanceTellsSwingsApartAFullSwingReachesTheFarMarksAndASoftHitRollsToAStopShortOfTheWall()
	{
		ToGame();
		BaseCanvas<PlayOverlay>.Instance.OnClickPlay();
		// A soft swipe: the ball goes out low and rolls, stopped by the ground's friction short of the wall.
		int soft = Pitch(true, new Vector3(0.8f, 0.4f));
		Assert.InRange(soft, 1, Ball.Instance.GetMaxDistance() - 1);
		// A full level swing: past the 1500-ft bonus and the 4000-ft fly mark, up to the wall.
		int full = Pitch(true, new Vector3(3f, 0f));
		Assert.True(full >= 4000, full + " ft");
		Assert.True(Mngr.PlayerBestDistance >= 4000);
		Assert.Empty(Player.Exceptions);
	}
}
