/*
 * Drives the in-game state machine. Each transition method sets the current and previous GameState
 * and broadcasts the new state as an int through the static updateGameState event. A transition
 * happens only when the event has subscribers; with none, the state fields stay unchanged,
 * although the pause flag and boost marking still update. Pausing saves the running state so that
 * resuming can restore it, and focus loss, the Escape key and stage progression all feed these
 * transitions.
 */
using System;
using UnityEngine;

public class InGameEventListener : BaseEventListener<InGameEventListener>
{
    public delegate void UpdateGameScreenDelegate(int p_int);

    private GameState m_gameState;
    /// <summary>
    /// Set to the running state by PauseGame and TapToContinue, and set back to Paused by
    /// ResumeGame, ResetGame and RestartGame.
    /// </summary>
    private GameState m_prevGameState;
    private bool m_bIsPaused;

    public static event UpdateGameScreenDelegate updateGameState;

    public bool IsPaused { get { return m_bIsPaused; } }

    protected override void Awake()
    {
        base.Awake();

        // These start-up values are set before RestartGame so that they exist even if nothing has
        // subscribed yet and the broadcast is skipped.
        m_gameState = GameState.Restart;
        m_prevGameState = GameState.Paused;

        RestartGame();
    }

    public GameState GetPrevGameState()
    {
        return m_prevGameState;
    }

    public GameState GetGameState()
    {
        return m_gameState;
    }

    //This is the back to main menu from game over...
    public void BackToMainMenu()
    {
        //This is to allow the funky movement of the camera after gameover...
        Camera.main.GetComponent<CamLookAtBall>().enabled = false;
        // The pinch and score-zoom camera scripts are disabled together with the look-at script
        // before the camera is moved to a fixed position.
        Camera.main.GetComponent<PinchCamera>().enabled = false;
		Camera.main.GetComponent<CamZoomFromScore>().enabled = false;

        Camera.main.transform.position = new Vector3(-20f, -20f, -10f);

        ResetGame();
        ConsumableMngr.UnmarkEquippedBoost();

        // The flag is set before SwitchScreen so it is in place when the home screen loader
        // starts.
        GameLoopMngr.Instance.SkiptoStadiumSelect = true;
        GameLoopMngr.Instance.SwitchScreen("HomeScreenLoader");
    }

    //This is when a game is finished and the user can play next or retry game...
    public void ResetGame()
    {
        m_bIsPaused = false;
        ConsumableMngr.MarkEquippedBoost();

        if (updateGameState != null)
        {
            m_prevGameState = GameState.Paused;
            m_gameState = GameState.StandbyPlay;

            updateGameState((int)GameState.StandbyPlay);
        }
    }

    //this is when the Scene is loaded...
    public void RestartGame()
    {
        m_bIsPaused = false;
        ConsumableMngr.MarkEquippedBoost();
        if (updateGameState != null)
        {
            m_prevGameState = GameState.Paused;
            m_gameState = GameState.Restart;

            updateGameState((int)GameState.Restart);
        }
    }

    public void CountdownStart()
    {
        if (updateGameState != null)
        {
            m_gameState = GameState.Countdown;

            updateGameState((int)GameState.Countdown);
        }
    }

    public void CountdownEnd()
    {
        if (updateGameState != null)
        {
			m_gameState = GameState.PitchedBall;

			updateGameState((int)GameState.PitchedBall);
        }
    }

    public void BattedBall()
    {
        if (updateGameState != null)
        {
			m_gameState = GameState.BattedBall;

            updateGameState((int)GameState.BattedBall);
        }
    }

    public void TapToContinue()
    {
        Array.Clear(Input.touches, 0, Input.touches.Length);

        if (updateGameState != null)
        {
            m_prevGameState = m_gameState;
			m_gameState = GameState.StandbyContinue;

            updateGameState((int)GameState.StandbyContinue);
        }
    }

    public void PauseGame()
    {
        // Guards against a second pause, which would overwrite m_prevGameState with Paused and
        // leave resume nothing to return to.
        if (m_bIsPaused)
            return;
        m_bIsPaused = true;

        if (updateGameState != null)
        {
            m_prevGameState = m_gameState;
            m_gameState = GameState.Paused;

            updateGameState((int)m_gameState);
        }
    }

    public void ResumeGame()
    {
        // Restores the saved state; for example, a pause during PitchedBall followed by a resume
        // broadcasts PitchedBall again, and the previous state is reset to Paused.
        if (!m_bIsPaused)
            return;
        m_bIsPaused = false;

        if (updateGameState != null)
        {
            m_gameState = m_prevGameState;
            m_prevGameState = GameState.Paused;

            updateGameState((int)m_gameState);
        }
    }

    public void LoadNextGame()
    {
        // Games are grouped in fives. With CurrentGamePerStage 7, (7-1)/5 and 7/5 are both 1, so
        // only NextStage runs. With 10, 9/5 is 1 but 10/5 is 2, so the stadium objects for level 2
        // are loaded first.
        int prevMapLevel = (NonMonoManager<GameMngr>.Instance.CurrentGamePerStage - 1) / 5;
        int mapLevel = NonMonoManager<GameMngr>.Instance.CurrentGamePerStage / 5;

        if (prevMapLevel == mapLevel)
        {
            NonMonoManager<GameMngr>.Instance.NextStage();
        }
        else
        {
            string path = Constants.LVL_STAGE[NonMonoManager<GameMngr>.Instance.CurrentStage, mapLevel];
            // The coroutine starts before the synchronous unload and reload, and its first wait
            // means NextStage runs only after the new level has been loaded below.
            StartCoroutine(AsyncStadiumObjectsReload(MonoManager<StadiumObjectMngr>.Instance.PreloadLevelFromXml(path)));

            Transform t = MonoManager<StadiumObjectMngr>.Instance.transform.parent;
            MonoManager<StadiumObjectMngr>.Instance.UnloadLevel();
            MonoManager<StadiumObjectMngr>.Create(t);
            MonoManager<StadiumObjectMngr>.Instance.LoadLevelFromXml(path);
        }
    }

    public override void OnOverlayChange(ICanvasInteractable p_canvas, int p_overlayCount)
    {
        base.OnOverlayChange(p_canvas, p_overlayCount);

        // Checks run in order, so the first matching overlay type picks the top bar mode; a null
        // canvas or PlayOverlay shows the in-game bar, and any other overlay shows the pause bar.
        if (p_canvas as CardsAndBoostsOverlay != null ||
            p_canvas as CardCollectionOverlay != null)
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.InGameOverlay);
        }
        else if (p_canvas as SelectBoostsOverlay != null ||
                 p_canvas as CardPackShopOverlay != null ||
                 p_canvas as ShopOverlay != null)
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Shop); 
        }
        else if (p_canvas == null || 
                 p_canvas as PlayOverlay != null)
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.InGame);
        }
        else
        {
            BaseCanvas<TopBarHud>.Instance.ShowFor(TopBarHudType.Pause);
        }
    }

    private System.Collections.IEnumerator AsyncStadiumObjectsReload(float p_fLoadTime)
    {
        LoadingScreenMngr.Instance.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        // The extra wait scales the preload value by frame time: a value of 50 at 0.0167 seconds
        // per frame waits about 0.17 seconds.
        yield return new WaitForSeconds(p_fLoadTime * Time.deltaTime * 0.2f);

        LoadingScreenMngr.Instance.SetActive(false);

        NonMonoManager<GameMngr>.Instance.NextStage();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void OnApplicationFocus(bool bFocus)
    {
        // Losing focus pauses only while a ball is pitched or batted; regaining focus does not
        // resume.
        bool bPause = true;
        if (bFocus)
            bPause = false;

        if (bPause)
        {
            if (m_gameState == GameState.BattedBall || m_gameState == GameState.PitchedBall)
                PauseGame();
        }

    }

    private void Update()
    {
        // Escape pauses only when the pause button is enabled, the game loop has loaded and no
        // tutorial overlay is open.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(BaseCanvas<TopBarHud>.Instance != null && BaseCanvas<TopBarHud>.Instance.IsPauseButtonEnabled() == true )
            {
                if (GameLoopMngr.Instance.Loaded)
                {
                    if ((BaseCanvas<TutorialOverlay>.Instance == null) || (BaseCanvas<TutorialOverlay>.Instance.IsOpen == false))
                    {
                        PauseGame();
                    }
                }
            }
        }
    }
}
