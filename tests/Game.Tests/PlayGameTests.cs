using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayGameTests
{
	static InGameEventListener Game { get { return BaseEventListener<InGameEventListener>.Instance; } }
	static GameMngr Mngr { get { return NonMonoManager<GameMngr>.Instance; } }
	static PlayerDataMngr Wallet { get { return NonMonoManager<PlayerDataMngr>.Instance; } }

	// A returning player (onboarding done) at the title picks stadium 1, game 1 and plays ball, as the selection screen does.
	static void ToGame(bool p_bTutorialDone = true)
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
		Boot.RunUntil(() => BaseCanvas<PlayOverlay>.Instance != null && BaseCanvas<PlayOverlay>.Instance.IsOpen, 30);
	}

	// One pitch: the countdown clip's end event, then a swipe up through the ball as it nears the plate (or none: a
	// strike), the tally and a tap to go on.
	static void Pitch(bool p_bSwing)
	{
		Boot.RunUntil(() => BaseCanvas<CountdownOverlay>.Instance.IsOpen, 5);
		BaseCanvas<CountdownOverlay>.Instance.GetComponentInChildren<CountdownEventTrigger>().SendMessage("CountdownEnd");
		Transform ball = Ball.Instance.transform;
		if (p_bSwing)
		{
			Boot.RunUntil(() => Game.GetGameState() == GameState.PitchedBall && Ball.Instance.GetComponent<Renderer>().enabled && ball.position.x < 6f, 5);
			Vector3 at = ball.position;
			Input.SetMouse(Camera.main.WorldToScreenPoint(at + new Vector3(-1.5f, -1.5f)), true);
			Player.Step(1f / 60f);
			Input.SetMouse(Camera.main.WorldToScreenPoint(at + new Vector3(1.5f, 1.5f)), true);
			Player.Step(1f / 60f);
			Input.SetMouse(Vector3.zero, false);
		}
		Boot.RunUntil(() => BaseCanvas<ContinueOverlay>.Instance.IsOpen, 30);
		Assert.Equal(p_bSwing ? GameState.BattedBall : GameState.PitchedBall, Game.GetPrevGameState());
		Player.RunSeconds(2.5f);
		BaseCanvas<ContinueOverlay>.Instance.OnClickContinue();
	}

	static int PlayNine()
	{
		// Each inning's score as it stands when the inning ends (StandbyContinue).
		int total = 0;
		InGameEventListener.UpdateGameScreenDelegate tally = s => { if (s == (int)GameState.StandbyContinue) total += NonMonoManager<ScoreMngr>.Instance.TotalScorePerInning(); };
		InGameEventListener.updateGameState += tally;
		BaseCanvas<PlayOverlay>.Instance.OnClickPlay();
		for (int i = 0; i < 9; i++) Pitch(i % 3 == 0);
		InGameEventListener.updateGameState -= tally;
		Assert.True(BaseCanvas<BuyMorePitchOverlay>.Instance.IsOpen);
		return total;
	}

	[Fact]
	public void AWholeGameIsScoredStarredSavedAndRewarded()
	{
		ToGame();
		int total = PlayNine();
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
		for (int i = 1; i <= stars; i++) if (LevelRewardMngr.Instance.GetRewardData2(1, 1, i, out r)) reward += r.iCoin;
		Assert.True(reward > 0);
		Assert.Equal(coins + reward, Wallet.Coins);
		Assert.Equal(coins + reward, SaveMngr.Instance.GetCurrency(Currency.eCOINS));

		if (AdsSubOverlay.Instance.IsOpen) AdsSubOverlay.Instance.OnClickSkip();
		BaseCanvas<EndGameRewardOverlay>.Instance.OnClickNext();
		Boot.RunUntil(() => BaseCanvas<PlayOverlay>.Instance.IsOpen, 10);
		Assert.Equal(2, Mngr.CurrentGamePerStage);
		Assert.Equal(0, NonMonoManager<ScoreMngr>.Instance.TotalScore());
		Assert.Empty(Player.Exceptions);
	}
}
