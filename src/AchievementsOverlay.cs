/*
 * A pause and end-of-game overlay that lists challenge progress, offers volume sliders and routes
 * the player to resume, restart, quit or the result screens. Open snapshots the player's coins and
 * bucks, and OnClickNext later turns the difference into the cached achievement reward, so Open
 * must run before Next. The m_bEndGame flag set in Open decides which buttons show and what the
 * device back button does. Volumes change live through the sliders but are only saved in Close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using challenge;

public class AchievementsOverlay : BaseAnimatedOverlay<AchievementsOverlay>
{
    [SerializeField] private Slider m_sliderSfx = null;
    [SerializeField] private Slider m_sliderBgm = null;

    [SerializeField] private GameObject m_objBtnResume = null; 
    [SerializeField] private GameObject m_objBtnRestart = null; 
    [SerializeField] private GameObject m_objBtnQuit = null;
    [SerializeField] private GameObject m_objBtnNext = null;

    [SerializeField] private GameObject m_objPnlRestart = null;

    [SerializeField] private Text m_txtDesc = null;
    [SerializeField] private ChallengeDisplayMngr m_challengeDisplayMngr = null;

    /// <summary>
    /// Coin and bucks balances captured in Open, used by OnClickNext to work out how much the
    /// overlay awarded.
    /// </summary>
    int m_prevCoins;
    int m_prevBucks;

    /// <summary>
    /// Kept from Open so CheckDeviceBackButton can tell a mid-game pause from the end-of-game
    /// screen.
    /// </summary>
    bool m_bEndGame;

    public override void Close()
    {
        // Runs the animated close, which marks the overlay closed at once, so a second Close call
        // returns without doing anything.
        base.Close();
        // Undoes the PlayPauseMusic(true) call made in Open.
        MonoManager<BgmGameMngr>.Instance.PlayPauseMusic(false);

        MonoManager<SfxMngr>.Instance.SaveVolume();
        MonoManager<BgmGameMngr>.Instance.SaveVolume();
    }

	public void Open(bool p_bEndGame)
    {
        // Called first so the overlay object is active and registered before its widgets are
        // filled in.
        Open();

        m_bEndGame = p_bEndGame;

        m_sliderSfx.value = MonoManager<SfxMngr>.Instance.GetVolume();
        m_sliderBgm.value = MonoManager<BgmGameMngr>.Instance.GetVolume();

        MonoManager<BgmGameMngr>.Instance.PlayPauseMusic(true);

        // Cleared here and only filled again by OnClickNext, so a resume or quit leaves no stale
        // reward behind.
        NonMonoManager<GameMngr>.Instance.CachedAchRewardCoins = 0;
        NonMonoManager<GameMngr>.Instance.CachedAchRewardBucks = 0;
        // For example, 1000 coins here and 1150 when Next is pressed gives a cached reward of 150.
        m_prevCoins = NonMonoManager<PlayerDataMngr>.Instance.Coins;
        m_prevBucks = NonMonoManager<PlayerDataMngr>.Instance.Bucks;

        m_challengeDisplayMngr.UpdateAllItems(p_bEndGame);

        // The restart panel is shown only in single player, and Next appears only at game end,
        // where restart, resume and quit are hidden.
        m_objPnlRestart.SetActive(Utilities.IsSinglePlayer());
        m_objBtnNext.SetActive(p_bEndGame);
        m_objBtnRestart.SetActive(!p_bEndGame);
        m_objBtnResume.SetActive(!p_bEndGame);
        m_objBtnQuit.SetActive(!p_bEndGame);

        int iCompletedCount = m_challengeDisplayMngr.GetCompletedCount();

        // Mid-game shows a prompt. At game end the text depends on the count: 2 or more gives the
        // plural form, exactly 1 the singular, and 0 "No challenges completed."
        if(!p_bEndGame) m_txtDesc.text = "Complete the objectives below to earn rewards!";

        else if(iCompletedCount > 1)
            m_txtDesc.text = iCompletedCount + " challenges completed.";
        else if(iCompletedCount > 0)
            m_txtDesc.text = iCompletedCount + " challenge completed.";
        else
            m_txtDesc.text = "No challenges completed.";

        CheckForDismissal();
        
        if(p_bEndGame && Utilities.IsSinglePlayer() && Utilities.IsTutorialAvailable((int)TutorialOverlay.Type.EndGame1)) BaseCanvas<TutorialOverlay>.Instance.Open(1);
    }

    /// <summary>
    /// Disables Next and enables it only when no challenge is completed. While any challenge is
    /// completed, Next stays disabled after this call.
    /// </summary>
    public void CheckForDismissal()
    {
        m_objBtnNext.GetComponent<Button>().interactable = false;
        m_objBtnNext.GetComponent<ButtonMutator>().ChangeToNormal(false);

        if (m_challengeDisplayMngr.GetCompletedCount() <= 0)
        {
            m_objBtnNext.GetComponent<Button>().interactable = true;
            m_objBtnNext.GetComponent<ButtonMutator>().ChangeToNormal(true);
        }
    }

    IEnumerator DelayedActivate()
    {
        yield return new WaitForSeconds(0.0f);

        m_objBtnNext.SetActive(true);
    }

    public void OnClickNext()
    {
        // Reward equals the balance now minus the snapshot from Open. Any coins or bucks gained
        // while the overlay was open are counted.
        NonMonoManager<GameMngr>.Instance.CachedAchRewardCoins = NonMonoManager<PlayerDataMngr>.Instance.Coins - m_prevCoins;
        NonMonoManager<GameMngr>.Instance.CachedAchRewardBucks = NonMonoManager<PlayerDataMngr>.Instance.Bucks - m_prevBucks;

        // Closes before opening the next overlay, so the reward or result overlay is the one left
        // on the overlay stack.
        Close();

        if(Database.Instance().CheckFinishedWeekly())
            BaseCanvas<EventRewardOverlay>.Instance.Open();
        else
            ProceedToResult();
    }

    /// <summary>
    /// Picks the result screen. Single player always goes to EndGameOverlay. Otherwise the reward
    /// overlay is shown if there is anything to reward, else the multiplayer end overlay if it
    /// exists. If none of these apply, nothing opens.
    /// </summary>
    public static void ProceedToResult()
    {
        if (Utilities.IsSinglePlayer())
            BaseCanvas<EndGameOverlay>.Instance.Open();
        else if(Utilities.HasSomethingToReward())
            BaseCanvas<EndGameRewardOverlay>.Instance.Open();
        else if(BaseCanvas<MPEndGameOverlay>.Instance != null)
            BaseCanvas<MPEndGameOverlay>.Instance.Open();
    }

    public void OnClickResume()
    {
        BaseEventListener<InGameEventListener>.Instance.ResumeGame();
        Close();
    }

    public void OnClickRestart()
    {
        // With a boost equipped, the restart only happens if the confirmation callback runs.
        // Passing null means declining does nothing.
        if(boost.Database.Instance().IsBoostEquipped())
            BaseCanvas<ConfirmationOverlay>.Instance.Open("Restart Game", "Boost equipped will be consumed.\nRestart anyway?", RestartAndOpenCardsAndBoostOverlay, null);
        else
        {
            RestartAndOpenCardsAndBoostOverlay();
            // RestartAndOpenCardsAndBoostOverlay has already closed the overlay, so this call
            // finds it closed and returns.
            Close();
        }
    }

    void RestartAndOpenCardsAndBoostOverlay()
    {
        // The equipped boost is consumed before the cards-and-boosts screen reopens for the
        // restart.
        ConsumableMngr.ConsumeCurrentBoost();
        BaseCanvas<CardsAndBoostsOverlay>.Instance.Open(CardsAndBoostsOverlay.OpenFrom.Game_Restart, true);
        Close();
    }

    void RestartGame()
    {
        NonMonoManager<ScoreMngr>.Instance.ClearScore();
        NonMonoManager<ScoreMngr>.Instance.ResetForHit();
        NonMonoManager<ScoreMngr>.Instance.ResetTotalScore();

        BaseEventListener<InGameEventListener>.Instance.RestartGame();

        Close();
    }

    public void OnClickQuit()
    {
        string s;
        // The challenger warning takes priority over the boost warning when both apply.
        if(Utilities.IsGameMode(GameMode.MPChallenger))
            s = "The challenger will win if you quit!\nContinue anyway?";
        else if(boost.Database.Instance().IsBoostEquipped())
            s = "Game progress and boost equipped will be lost!\nContinue anyway?";
        else
            s = "Game progress will be lost!\nContinue anyway?";

        BaseCanvas<ConfirmationOverlay>.Instance.Open("Quit Game?", s, ConfirmQuitGame, null);
    }

    void ConfirmQuitGame()
    {
        // In challenger mode, quitting answers the challenge with -1, marks it read and sends the
        // opponent a win message. int.Parse throws if the opponent ID is not numeric.
        if(Utilities.IsGameMode(GameMode.MPChallenger))
        {
            var currentChallenge = MultiplayerDataManager.Instance().GetCurrentChallenge();
            CYVERAServer.ResponseToChallenge(currentChallenge.GetChallengeID(), currentChallenge.GetLevelUniqueId(), -1);
            CYVERAServer.ReadChallenge(currentChallenge.GetChallengeID(), false);

            CYVERAServer.SendMessage(int.Parse(currentChallenge.GetOpponentID()), CYVERA_MATCH_CONDITION.CYVERA_MATCH_WIN);
        }

        // Score, boost, pitch and camera are reset before returning to the main menu, so the next
        // game starts clean.
        NonMonoManager<ScoreMngr>.Instance.ClearScore();
        NonMonoManager<ScoreMngr>.Instance.ResetForHit();
        NonMonoManager<ScoreMngr>.Instance.ResetTotalScore();

        ConsumableMngr.ConsumeCurrentBoost();
		NonMonoManager<GameMngr>.Instance.ResetPitch();
        Camera.main.GetComponent<CamLookAtBall>().ResetCamera();

        BaseEventListener<InGameEventListener>.Instance.BackToMainMenu();
    }

    public void OnSliderSfx(float p_volume)
    {
        // Reads the slider's own value, not the parameter. Volumes are saved only when the overlay
        // closes.
        MonoManager<SfxMngr>.Instance.SetVolume(m_sliderSfx.value);
    }

    public void OnSliderBgm(float p_volume)
    {
        MonoManager<BgmGameMngr>.Instance.SetVolume(m_sliderBgm.value);
    }

    protected override void CheckDeviceBackButton()
    {
        // Passing false skips the in-game top bar check, so Escape works here whenever this
        // overlay is on top.
        if (ShouldTriggerBackButton(false))
        {
            int completeCount = m_challengeDisplayMngr.GetCompletedCount();
            if (!m_bEndGame)
            {
                OnClickResume();
            }
            else if (completeCount <= 0)
            {
                OnClickNext();
            }
            else
            {
                // Leaves time for the auto-claim to play out before leaving. For example, 3
                // completed challenges give 3 × 0.2 + 0.6 = 1.2 seconds.
                float fCloseDelay = completeCount * 0.2f + 0.6f;
                m_challengeDisplayMngr.AutoClaimAllRewards();
                // Invoke looks the method up by name, so renaming OnClickNext would silently break
                // the back button.
                Invoke("OnClickNext", fCloseDelay);
            }
        }
    }
}
