/*
 * Shows the end-of-pitch result panel as a three-stage tally: base score against the target, then
 * bonuses, then total. The stages advance on one-second Invoke timers or on a tap. iDisplayCtr
 * holds the current stage and is shared by Display, OnClickContinue and Close. After the tally,
 * DisplayEnd closes the panel and then either offers more pitches or asks GameMngr to end the
 * game, which resets for the next pitch or opens achievements. OpenOverlay sets up the home-run or
 * infield variant and then calls Open.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueOverlay : BaseOverlay<ContinueOverlay>
{
	[SerializeField]
	private Text m_txtLabelScore = null;

	[SerializeField]
	private Text m_txtScore = null;

	[SerializeField]
	private Text m_txtGoal = null;

	[SerializeField]
	private Image m_imgHomeRunIcon = null;

	[SerializeField]
	private Image m_imgTapToContinue = null;

	[SerializeField]
	private Image m_dimShade = null;

	[SerializeField]
	private GameObject m_objHomeRunTap = null;

	[SerializeField]
	private Button m_skipOverlays = null;

	private ConfettiParticle m_confetti;

	private int iDisplayCtr = 0;
#region IMPLEMENTATIONS
#region BaseOverlay
	public override void Open()
	{
		challenge.Database.Instance().SaveActiveChallenges();

		// The counter is reset before the first AutoDisplay is scheduled, so the tally starts at
		// stage 0.
		iDisplayCtr = 0;

		base.Open();

		m_txtLabelScore.text = "YOUR SCORE";
		m_txtScore.text = NonMonoManager<ScoreMngr>.Instance.BaseScore().ToString("n0");
		m_txtGoal.text = NonMonoManager<GameMngr>.Instance.TargetScore.ToString("n0");

		Invoke("AutoDisplay", 1.0f);

		SfxMngr.PlaySfxUI(SfxUiType.Tally);

		// The tutorial page depends on whether the round ended on a pitched ball or a batted ball.
		// The pitched case also resets CurrentPitch to 0.
		if(BaseEventListener<InGameEventListener>.Instance.GetPrevGameState() == GameState.PitchedBall)
		{
			if(Utilities.IsSinglePlayer() && Utilities.IsTutorialAvailable(7)) // Result page
			{
				Profile.SetInGameTutorialCurrentPage(6);
				BaseCanvas<TutorialOverlay>.Instance.Open(1);
				NonMonoManager<GameMngr>.Instance.CurrentPitch = 0;
			}
		}
		else if(BaseEventListener<InGameEventListener>.Instance.GetPrevGameState() == GameState.BattedBall)
		{
			if(Utilities.IsSinglePlayer() && Utilities.IsTutorialAvailable(7)) // Result page
			{
				Profile.SetInGameTutorialCurrentPage(7);
				BaseCanvas<TutorialOverlay>.Instance.Open(2);
			}
		}

		GameServiceHelper.ReportInning(Ball.Instance.BallDistInPX);
	}
#endregion BaseOverlay
	protected override void Awake()
	{
		base.Awake();

		// The confetti camera is a separately instantiated object, so OnDestroy destroys it
		// explicitly.
		m_confetti = Utilities.InstantiateResource<ConfettiParticle>("Prefabs/GameScreen/ConfettiCamera");
	}

	protected override void CheckDeviceBackButton()
	{
		if (ShouldTriggerBackButton())
		{
			OnClickContinue();
		}
	}
#endregion IMPLEMENTATIONS

#region FUNCTIONS
	public void OpenOverlay(bool p_bIsHomeRun)
	{
		BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Pause);

		m_imgHomeRunIcon.gameObject.SetActive(false);
		m_objHomeRunTap.SetActive(false);
		m_imgTapToContinue.gameObject.SetActive(false);

		m_confetti.Show();

		// For an infield hit, the tap prompt sits at the centre. A home run moves it up 260 units,
		// shows the home-run icon and tap object, plays the confetti and adds crowd and firework
		// sounds.
		if(p_bIsHomeRun == false)
		{
			m_imgTapToContinue.rectTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			m_imgTapToContinue.gameObject.SetActive(true);

			// Analytics receive the current pitch plus the bought pitches as a single count.
			Analytics.HitInfield(NonMonoManager<GameMngr>.Instance.CurrentStage, NonMonoManager<GameMngr>.Instance.CurrentGamePerStage, NonMonoManager<GameMngr>.Instance.CurrentPitch + NonMonoManager<GameMngr>.Instance.BoughtPitches);
		}
		else
		{
			m_imgTapToContinue.rectTransform.localPosition = new Vector3(0.0f, 260.0f, 0.0f);
			m_imgHomeRunIcon.gameObject.SetActive(true);
			m_objHomeRunTap.SetActive(true);

			m_confetti.Play();

			SfxMngr.PlaySfxClip(SfxClipType.CrowdCheer);
			SfxMngr.PlaySfxClip(SfxClipType.Fireworks, 0);

			Analytics.HitHomeRun(NonMonoManager<GameMngr>.Instance.CurrentStage, NonMonoManager<GameMngr>.Instance.CurrentGamePerStage, NonMonoManager<GameMngr>.Instance.CurrentPitch + NonMonoManager<GameMngr>.Instance.BoughtPitches);
		}

		Open();
	}

	public override void Close()
	{
		base.Close();
		iDisplayCtr = 0;
		m_txtScore.text = " ";
	}

	public void OnClickContinue()
	{
		// Stops the pending timer so it cannot advance the stage after the tap.
		CancelInvoke("AutoDisplay");

		// At stage 2 the total is already shown, so the tap ends the panel at once. Otherwise the
		// counter is forced to 1 and Display raises it to 2, jumping straight to the total. For
		// example, a tap at stage 0 skips the bonus stage, and DisplayEnd follows half a second
		// later.
		if(iDisplayCtr == 2)
		{
			DisplayEnd();
		}
		else
		{
			iDisplayCtr = 1;
			Display();
			Invoke("DisplayEnd", 0.5f);
		}
	}

	private void AutoDisplay()
	{
		Display();
	}

	private void Display()
	{
		CancelInvoke("AutoDisplay");

		// Stage 1 shows the bonuses and schedules the next AutoDisplay one second later. Stage 2
		// shows the total and schedules nothing, so the panel then waits for a tap.
		iDisplayCtr++;

		if (iDisplayCtr == 1)
		{
			m_txtLabelScore.text = "BONUSES";
			m_txtScore.text = NonMonoManager<ScoreMngr>.Instance.TotalAdditions().ToString("n0");

			Invoke("AutoDisplay", 1.0f);

			SfxMngr.PlaySfxUI(SfxUiType.Tally);
		}
		else if (iDisplayCtr == 2)
		{
			m_txtLabelScore.text = "TOTAL SCORE";
			m_txtScore.text = NonMonoManager<ScoreMngr>.Instance.TotalScore().ToString("n0");

			SfxMngr.PlaySfxUI(SfxUiType.Tally);
		}
	}

	public void DisplayEnd()
	{
		// Cancels the half-second timer in case a second tap called this directly first, so the
		// ending runs only once.
		CancelInvoke("DisplayEnd");
		m_confetti.Hide();

		Close();

		// In single player at the pitch limit, the buy-more-pitches offer takes precedence over
		// ending the game.
		if (NonMonoManager<GameMngr>.Instance.WasInMaxPitch() && Utilities.IsSinglePlayer())
		{
			BaseCanvas<BuyMorePitchOverlay>.Instance.Open();
		}
		else
		{
			EndGameType gameState = NonMonoManager<GameMngr>.Instance.EndGame();

			if (gameState == EndGameType.EGT_NEXT_PITCH)
			{
				NonMonoManager<ScoreMngr>.Instance.ClearScore();
				BaseEventListener<InGameEventListener>.Instance.ResetGame();
			}
			else if (gameState == EndGameType.EGT_MULTIPLAYER)
			{
				BaseCanvas<AchievementsOverlay>.Instance.Open(true);
			}
		}
	}

	public void EndGame()
	{
		// Unlike DisplayEnd, every result other than next pitch opens the achievements overlay
		// here.
		EndGameType gameState = NonMonoManager<GameMngr>.Instance.EndGame();
		
		if (gameState == EndGameType.EGT_NEXT_PITCH)
		{
			NonMonoManager<ScoreMngr>.Instance.ClearScore();
			BaseEventListener<InGameEventListener>.Instance.ResetGame();
		}
		else
		{
			BaseCanvas<AchievementsOverlay>.Instance.Open(true);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (m_confetti != null)
		{
			Destroy(m_confetti.gameObject);
		}
	}
		
	public void OnClickSkipEndOverlay()
	{
		if (NonMonoManager<GameMngr>.Instance.WasInMaxPitch() && Utilities.IsSinglePlayer())
		{
			// EndGame may open the achievements overlay, which is closed straight away before
			// moving to the next stage.
			BaseCanvas<ContinueOverlay>.Instance.EndGame();
			BaseCanvas<AchievementsOverlay>.Instance.Close();
			NonMonoManager<GameMngr>.Instance.NextStage();
		}
	}
#endregion FUNCTIONS
}
