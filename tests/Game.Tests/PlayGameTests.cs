using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayGameTests
{
	static InGameEventListener Game { get { return BaseEventListener<InGameEventListener>.Instance; } }
	static GameMngr Mngr { get { return NonMonoManager<GameMngr>.Instance; } }

	// A returning player (onboarding and tutorial done) at the title picks stadium 1, game 1 and plays ball.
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
		UnityEngine.Object.FindObjectOfType<GameSelectMngr>().OnClickSelectBtn();
		Player.RunSeconds(1f);
		BaseCanvas<CardsAndBoostsOverlay>.Instance.OnClickNext();
		Boot.RunUntil(() => BaseCanvas<PlayOverlay>.Instance != null && BaseCanvas<PlayOverlay>.Instance.IsOpen, 30);
	}

	// One pitch: the countdown clip's end event, then a swipe up through the ball as it nears the plate, or none.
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
		Console.WriteLine("pitch " + Mngr.CurrentPitch + " prev " + Game.GetPrevGameState() + " x " + ball.position.x + " score " + ScoreMngr.Instance.TotalScore());
		Player.RunSeconds(2.5f);
		BaseCanvas<ContinueOverlay>.Instance.OnClickContinue();
	}

	[Fact]
	public void Explore()
	{
		ToGame();
		BaseCanvas<PlayOverlay>.Instance.OnClickPlay();
		for (int i = 0; i < 9; i++) Pitch(i % 2 == 0);
		Console.WriteLine("buy open " + BaseCanvas<BuyMorePitchOverlay>.Instance.IsOpen);
		foreach (var e in Player.Exceptions) Console.WriteLine("EXC " + e);
		Assert.Empty(Player.Exceptions);
	}
}
