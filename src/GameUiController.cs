/*
 * Reacts to in-game state changes by opening and closing overlays and setting the time scale. It
 * listens to the static updateGameState event only while enabled. Each state except Paused first
 * restores normal time and then runs its handler. A flag records whether a countdown has started
 * since the last restart. With the flag clear, StandbyPlay shows the play overlay; with it set,
 * StandbyPlay starts the countdown after a short delay.
 */
using UnityEngine;

public class GameUiController : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Set by StartCountdown and cleared by Restart.
    /// </summary>
    private bool m_bHasStartedAPlay = false;

    #endregion

    #region Methods

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable stops a disabled or destroyed controller
    /// from receiving state changes.
    /// </summary>
    void OnEnable()
    {
        InGameEventListener.updateGameState += UpdateGameState;
    }

    void OnDisable()
    {
        InGameEventListener.updateGameState -= UpdateGameState;
    }

    private void UpdateGameState(int p_gameState)
    {
        // The int is cast to GameState; values without a case fall to default and only resume
        // time.
        switch ((GameState)p_gameState)
        {
            case GameState.Restart:
                // Ads setup is attempted on restart only when an ads manager exists.
                if (MonoManager<AdsMngr>.Instance != null)
                    MonoManager<AdsMngr>.Instance.TryToInitializeAds();

                ResumeGame();
                Restart();
                break;
            case GameState.StandbyPlay:
                ResumeGame();
                StandbyPlay();
                break;
            case GameState.Countdown:
                ResumeGame();
                StartCountdown();
                break;
            case GameState.PitchedBall:
                ResumeGame();
                PitchBall();
                break;
            case GameState.BattedBall:
                ResumeGame();
                break;
            case GameState.StandbyContinue:
                ResumeGame();
                StandbyContinue();
                break;
            case GameState.Paused:
                PauseGame();
                break;
            default:
                ResumeGame();
                break;
        }
    }

    private void Restart()
    {
        m_bHasStartedAPlay = false;
        BaseCanvas<PlayOverlay>.Instance.Close();
        BaseCanvas<CountdownOverlay>.Instance.Close();
        BaseCanvas<ContinueOverlay>.Instance.Close();
    }

    private void StandbyPlay()
    {
        BaseCanvas<CountdownOverlay>.Instance.Close();
        BaseCanvas<ContinueOverlay>.Instance.Close();

        if (m_bHasStartedAPlay)
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.NoBack);
            // The countdown starts 0.1 s later through a name-based Invoke. Invoke runs on scaled
            // time, which ResumeGame has just set to 1.
            Invoke("DelayedCountdownStart", 0.1f);
        }
        else
        {
            BaseCanvas<PlayOverlay>.Instance.Open();
        }
    }

    private void DelayedCountdownStart()
    {
        // Set below to countdown start
        BaseEventListener<InGameEventListener>.Instance.CountdownStart();
    }

    private void StartCountdown()
    {
        m_bHasStartedAPlay = true;
        BaseCanvas<CountdownOverlay>.Instance.Open();
    }

    private void PitchBall()
    {
    }

    private void StandbyContinue()
    {
        // Negative distances count as 0, so such a ball still falls in the 0..500 band below.
        int iBallDistInPX = Mathf.Max(0, Ball.Instance.BallDistInPX);

        // ***challenges

        // Travel
        challenge.Database.Instance().UpdateLevelChallengeProgress(Ball.Instance.MaxInningTravel,
            challenge.LevelChallengeData.TargetType.TT_TRAVEL,
            challenge.LevelChallengeData.TargetMode.TM_STANDARD, false);

        // Home run count
        if (NonMonoManager<ScoreMngr>.Instance.IsHomeRun)
        {
            // A home run adds one to both the streak and the total count; any other result resets
            // the streak.
            challenge.Database.Instance().UpdateLevelChallengeProgress(1,
                challenge.LevelChallengeData.TargetType.TT_HOMERUN_ROW,
                challenge.LevelChallengeData.TargetMode.TM_STANDARD, false);
            challenge.Database.Instance().UpdateLevelChallengeProgress(1,
                challenge.LevelChallengeData.TargetType.TT_HOMERUN,
                challenge.LevelChallengeData.TargetMode.TM_STANDARD, false);
        }
        else
        {
            challenge.Database.Instance().ResetLevelChallengeProgress(
                challenge.LevelChallengeData.TargetType.TT_HOMERUN_ROW,
                challenge.LevelChallengeData.TargetMode.TM_STANDARD);
        }

        // Infield
        if (Ball.Instance.HasBattedCheck && iBallDistInPX < NonMonoManager<GameMngr>.Instance.HomeRunDistance)
        {
            // Counts as infield only when the ball was batted and its distance is below the
            // home-run distance. This update passes -1 and true, unlike the others.
            challenge.Database.Instance().UpdateLevelChallengeProgress(-1,
                challenge.LevelChallengeData.TargetType.TT_INFIELD,
                challenge.LevelChallengeData.TargetMode.TM_STANDARD, true);
        }

        // Stadium 500
        if (iBallDistInPX >= 0 && iBallDistInPX <= 500)
        {
            // The distance bands are inclusive: 0..500 and 1000..1500. A distance of 750 counts
            // for neither.
            challenge.Database.Instance().UpdateLevelChallengeProgress(1,
                challenge.LevelChallengeData.TargetType.TT_STADIUM_500,
                challenge.LevelChallengeData.TargetMode.TM_STANDARD, false);
        }

        // Stadium 1500
        if (iBallDistInPX >= 1000 && iBallDistInPX <= 1500)
        {
            challenge.Database.Instance().UpdateLevelChallengeProgress(1,
                challenge.LevelChallengeData.TargetType.TT_STADIUM_1500,
                challenge.LevelChallengeData.TargetMode.TM_STANDARD, false);
        }

        // The continue overlay opens last, after challenge progress is recorded, and is told
        // whether this was a home run.
        BaseCanvas<ContinueOverlay>.Instance.OpenOverlay(NonMonoManager<ScoreMngr>.Instance.IsHomeRun);
    }

    private void PauseGame()
    {
        // Time stops only if the listener reports the game as paused; otherwise the time scale is
        // left as it was.
        if (BaseEventListener<InGameEventListener>.Instance.IsPaused)
        {
            Time.timeScale = 0;
            BaseCanvas<AchievementsOverlay>.Instance.Open(false);
        }
    }

    private void ResumeGame()
    {
        Time.timeScale = 1;
    }

    #endregion
}
